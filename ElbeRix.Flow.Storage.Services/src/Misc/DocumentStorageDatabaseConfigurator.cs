/*
 * Creates the NHibernate session factory for the document SQLite database. It ensures the database
 * folder exists, points SQLite at the document file through the Mono driver, and registers the
 * document, property, node and role mappings. BuildSchema then gets a chance to create tables
 * before the factory is built. Any failure is written to the console and rethrown unchanged.
 */
using System;
using System.IO;
using FluentNHibernate.Cfg;
using FluentNHibernate.Cfg.Db;
using NHibernate;
using NHibernate.Cfg;
using NHibernate.Tool.hbm2ddl;

namespace ElbeRix.Flow.Storage.Services.Misc
{
    public class DocumentStorageDatabaseConfigurator
    {
        public static ISessionFactory BuildSessionFactory()
        {
            try
            {
                // SQLite can create the file but not missing folders, so the folder must exist
                // first.
                if (!Directory.Exists(Paths.DocumentStorageDatabaseFolderPath))
                {
                    Directory.CreateDirectory(Paths.DocumentStorageDatabaseFolderPath);
                }

                var sessionFactory = Fluently
                    .Configure()
                    .Database(SQLiteConfiguration.Standard.UsingFile(Paths.DocumentStorageDatabasePath).Driver<MonoSqliteDriver>())

                    .Mappings(m => m.FluentMappings.Add<Mappings.DocumentMapping>()
                                    .Add<Mappings.DocumentPropertyMapping>()
                                    .Add<Mappings.NodeMapping>()
                                    .Add<Mappings.FlowGroupDocManMapping>())
                    .ExposeConfiguration(BuildSchema)
                    .BuildSessionFactory();

                return sessionFactory;
            }
            catch(Exception e)
            {
                Console.WriteLine(e);
                throw;
            }
        }

        /// <summary>
        /// Runs SchemaUpdate only while the database file is absent, so an existing file keeps its
        /// schema. Execute(false, true) applies the DDL without printing the script.
        /// </summary>
        private static void BuildSchema(Configuration config)
        {
            if (!File.Exists(Paths.DocumentStorageDatabasePath))
            {
                new SchemaUpdate(config).Execute(false, true);
            }
        }
    }
}
