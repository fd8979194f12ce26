using System;
using System.IO;
using System.Xml.Serialization;

namespace ElbeRix.Flow.Designer
{
    /// <summary>
    /// The Studio user's own choices, kept in an XML file in the user's application data folder:
    /// the language texts are shown and created in first, and the web client address last used
    /// for a generated link. Every change is saved at once.
    /// </summary>
    public class UserSettings
    {
        private static readonly string FilePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "ElbeRix", "Studio", "UserSettings.xml");
        private static readonly Lazy<UserSettings> instance = new Lazy<UserSettings>(Load);

        private string primaryLanguageCode = "en";
        private string previousWebClientUrl = string.Empty;

        public static UserSettings Instance => instance.Value;

        public string PrimaryLanguageCode
        {
            get => primaryLanguageCode;
            set
            {
                primaryLanguageCode = string.IsNullOrEmpty(value) ? "en" : value;
                Save();
            }
        }

        public string PreviousWebClientUrl
        {
            get => previousWebClientUrl;
            set
            {
                previousWebClientUrl = value ?? string.Empty;
                Save();
            }
        }

        private static UserSettings Load()
        {
            try
            {
                if (File.Exists(FilePath))
                {
                    using (var stream = File.OpenRead(FilePath))
                    {
                        var serializer = new XmlSerializer(typeof(UserSettings));
                        // The object read is not yet the instance, so its setters do not write back.
                        return (UserSettings)serializer.Deserialize(stream);
                    }
                }
            }
            catch (InvalidOperationException)
            {
                // An unreadable file gives the default settings; the next change overwrites it.
            }
            return new UserSettings();
        }

        private void Save()
        {
            if (!instance.IsValueCreated || !ReferenceEquals(instance.Value, this))
                return;
            Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
            using (var stream = File.Create(FilePath))
                new XmlSerializer(typeof(UserSettings)).Serialize(stream, this);
        }
    }
}
