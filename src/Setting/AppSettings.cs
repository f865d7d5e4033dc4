/*
 * Process-wide settings kept in static properties. Save writes them as one indented JSON object to
 * settings.json in a Playzy folder under the user's application-data directory, and Load reads
 * that file back into the same properties. The member names in Save's anonymous object must match
 * those of Load's template, since the JSON keys come from them. When the file is absent, Load
 * changes nothing and the initial values below remain.
 */
using Newtonsoft.Json;
using System;
using System.Collections.ObjectModel;
using System.IO;
using WpfApp1.models;
using Enums = WpfApp1.models.Enums;

namespace Setting 
{ 
    public static class AppSettings
    {
        public static ObservableCollection<Provider> Providers { get; set; } = new ObservableCollection<Provider>();
        /// <summary>
        /// Initial clock widget, active at the top right, used until Load replaces it.
        /// </summary>
        public static Widget ClockWidget { get; set; } = new Widget()
        {
            is_active = true,
            Position = Enums.WidgetPosition.TopRight,
            title = "Часы1"
        };
        public static string SelectLanguage { get; set; } = "en-EN";

        /// <summary>
        /// Индекс последнего открытого канала и группы
        /// </summary>
        public static int PlayChannel { get; set; } = -1;
        public static int PlayGroup { get; set; } = -1;
        public static string PlayPlaylist { get; set; } = null;
        public static bool IsRecoverPlayStartup { get; set; } = false;

        private static readonly string SettingsFilePath = "settings.json";

        /// <summary>
        /// Сохранение настроек
        /// </summary>
        public static void Save()
        {
            // Only these seven values are persisted; nothing else in this class is written.
            var settings = new
            {
                PlayChannel = PlayChannel,
                PlayGroup = PlayGroup,
                PlayPlaylist = PlayPlaylist,
                Providers = Providers,
                IsRecoverPlayStartup = IsRecoverPlayStartup,
                ClockWidget = ClockWidget,
                SelectLanguage = SelectLanguage
            };


            // Сериализация в JSON
            string json = Newtonsoft.Json.JsonConvert.SerializeObject(settings, Formatting.Indented);

            string AppDataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Playzy");
            // Load builds the same path, so the two must stay in step.
            string filePath = Path.Combine(AppDataPath, "settings.json");
            // Создание папки, если её нет
            if (!Directory.Exists(AppDataPath))
            {
                Directory.CreateDirectory(AppDataPath);
            }
            // Overwrites the whole file each time.
            File.WriteAllText(filePath, json);
        }

        /// <summary>
        /// Загрузка настроек
        /// </summary>
        public static void Load()
        {
            string filePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Playzy", "settings.json");
            if (File.Exists(filePath))
            {
                string json = File.ReadAllText(filePath);
                // The anonymous object serves as the type template: its member names and types
                // decide how keys are read, e.g. PlayChannel as int and Providers as an
                // ObservableCollection of Provider.
                var deserialized = Newtonsoft.Json.JsonConvert.DeserializeAnonymousType(
           json,
   new
   {
       PlayChannel = -1,
       PlayGroup = -1,
       PlayPlaylist = "",
       Providers = new ObservableCollection<Provider>(),
       IsRecoverPlayStartup = false,
       ClockWidget = new Widget { is_active = false, Position = Enums.WidgetPosition.TopRight, title = "Часы1" },
       SelectLanguage = "en-EN"
   }
);

                if (deserialized != null)
                {
                    PlayChannel = deserialized.PlayChannel;
                    PlayGroup = deserialized.PlayGroup;
                    PlayPlaylist = deserialized.PlayPlaylist;
                    // Copied as read, so a null value in the file becomes null here, as it does
                    // for PlayPlaylist.
                    Providers = deserialized.Providers;
                    IsRecoverPlayStartup = deserialized.IsRecoverPlayStartup;
                    // Only the widget and the language fall back to their current values when the
                    // file yields null for them.
                    ClockWidget = deserialized.ClockWidget ?? ClockWidget;
                    SelectLanguage = deserialized.SelectLanguage ?? SelectLanguage;
                }
            }
        }
    }
}
