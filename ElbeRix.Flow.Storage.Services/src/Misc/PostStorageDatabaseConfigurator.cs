/*
 * Creates the NHibernate session factory for the post SQLite database. It ensures the folder
 * exists, uses SQLite on the post file with the Mono driver, and registers the document, property,
 * post and comment mappings. Exceptions propagate without console output.
 */
using System.IO;
using FluentNHibernate.Cfg;
using FluentNHibernate.Cfg.Db;
using NHibernate;
using NHibernate.Cfg;
using NHibernate.Tool.hbm2ddl;

namespace ElbeRix.Flow.Storage.Services.Misc
{
    public class PostStorageDatabaseConfigurator
    {
        public static ISessionFactory BuildSessionFactory()
        {
            if (!Directory.Exists(Paths.PostStorageDatabaseFolderPath))
            {
                Directory.CreateDirectory(Paths.PostStorageDatabaseFolderPath);
            }
            
            var sessionFactory = Fluently
                .Configure()
                .Database(SQLiteConfiguration.Standard.UsingFile(Paths.PostStorageDatabasePath).Driver<MonoSqliteDriver>())
                
                .Mappings(m => m.FluentMappings.Add<Mappings.DocumentMapping>()
                              .Add<Mappings.DocumentPropertyMapping>()
                              .Add<Mappings.PostMapping>()
                              .Add<Mappings.CommentMapping>())
                .ExposeConfiguration(BuildSchema)
                .BuildSessionFactory();

            return sessionFactory;
        }

        /// <summary>
        /// Tables are created only when the database file does not exist yet; an existing file is
        /// opened as it is.
        /// </summary>
        private static void BuildSchema(Configuration config)
        {
            if (!File.Exists(Paths.PostStorageDatabasePath))
            {
                new SchemaUpdate(config).Execute(false, true);
            }
        }
    }
}
