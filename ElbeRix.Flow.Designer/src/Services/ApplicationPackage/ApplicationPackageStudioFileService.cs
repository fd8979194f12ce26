/*
 * Manages the scratch folder used during package import. CleanImportPath empties it, and
 * UnzipAndGetZipEntriesInfo extracts an archive into it and records the description file and the
 * fso files. UpdateZipEntriesFiles rewrites those files, and ZipUpdatedFiles packs the folder's
 * top-level files into a new archive. The folder path is derived on each access from the
 * application data path, so every method works on the same location.
 */
using ElbeRix.Framework.DotNet;
using ElbeRix.Flow.Server.DC.ApplicationPackage;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using ElbeRix.Framework.Json.BackwordCompatibility;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Designer.Services.ApplicationPackage
{
    public class ApplicationPackageStudioFileService
    {
        private static string ApplicationPackageImportPath
        {
            get
            {
                // The folder is a sibling of the application data location: the parent directory
                // of ApplicationDataPath combined with ApplicationPackageImport. A path with no
                // parent directory throws.
                return Path.Combine(Path.GetDirectoryName(Paths.ApplicationDataPath)
                                 ?? throw new InvalidOperationException("Unable to get ApplicationData SpecialFolder"),
                                    "ApplicationPackageImport");
            }
        }

        private const string APPLICATION_PACKAGE_FILE_EXTENSION = "apppkg";
        private const string FSO_FILE_EXTENSION = ".fso";

        public ApplicationPackageZipEntriesInfo UnzipAndGetZipEntriesInfo(string importFilePath)
        {
            var applicationPackageZipEntriesInfo = new ApplicationPackageZipEntriesInfo();

            try
            {
                using var applicationPackageArchive = ZipFile.OpenRead(importFilePath);
                var importPath = Path.GetFullPath(ApplicationPackageImportPath);
                // The trailing separator stops a sibling folder whose name merely starts with the
                // same text from passing the prefix check.
                var importPathPrefix = importPath.EndsWith(Path.DirectorySeparatorChar.ToString())
                    ? importPath
                    : importPath + Path.DirectorySeparatorChar;
                foreach (var entry in applicationPackageArchive.Entries)
                {
                    var entryPath = Path.GetFullPath(Path.Combine(importPath, entry.FullName));
                    // Each entry's resolved path must stay under the import folder. An entry such
                    // as ../x.fso is rejected, which aborts the whole extraction.
                    if (!entryPath.StartsWith(importPathPrefix, StringComparison.OrdinalIgnoreCase))
                    {
                        throw new InvalidDataException($"Archive entry '{entry.FullName}' is outside of the import folder.");
                    }

                    // ExtractToFile does not overwrite existing files, so the folder must be
                    // cleaned first, or an existing file makes extraction throw.
                    entry.ExtractToFile(entryPath);

                    if (entry.FullName.EndsWith("ServerApplicationPackageFile.json"))
                    {
                        applicationPackageZipEntriesInfo.ServerApplicationPackageFilePath = entryPath;
                    }
                    else if (entry.FullName.EndsWith(FSO_FILE_EXTENSION))
                    {
                        applicationPackageZipEntriesInfo.FsoFileInfos.Add(new ApplicationPackageFsoFileInfo
                        {
                            FilePath = entryPath,
                            VersionId = entry.FullName.Replace(FSO_FILE_EXTENSION, string.Empty).ParseShortGuid()
                        });
                    }
                }
            }
            catch (Exception ex)
            {
                // Any error, including a failed path check, is rethrown with the message prefixed.
                throw new Exception("Get application package archive entries exception: " + ex.Message);
            }

            return applicationPackageZipEntriesInfo;
        }

        public ServerApplicationPackageFile GetApplicationPackageFile(string serverApplicationPackageFilePath)
        {
            try
            {
                using var sr = File.OpenRead(serverApplicationPackageFilePath);
                return BcSerializer.Deserialize<ServerApplicationPackageFile>(sr);
            }
            catch (Exception ex)
            {
                throw new Exception("Deserialize application package file exception: " + ex.Message);
            }
        }

        public void UpdateZipEntriesFiles(ServerApplicationPackageFile sharedApplicationPackageFile,
            ApplicationPackageZipEntriesInfo zipEntriesInfo)
        {
            //Serialize application package file
            try
            {
                var jsonApplicationPackageFile = BcSerializer.Serialize(sharedApplicationPackageFile);
                // FileMode.Create truncates an existing file, so the file holds exactly the newly
                // serialized JSON.
                using var applicationPackageFileWriter = new StreamWriter(File.Open(zipEntriesInfo.ServerApplicationPackageFilePath, FileMode.Create, FileAccess.Write));
                applicationPackageFileWriter.Write(jsonApplicationPackageFile);
                applicationPackageFileWriter.Close();

                foreach (var fsoFileInfo in zipEntriesInfo.FsoFileInfos)
                {
                    using var fileStreamWriter =
                        new StreamWriter(File.Open(fsoFileInfo.FilePath, FileMode.Create, FileAccess.Write));
                    // Each listed fso file is replaced with the text in its Data property.
                    fileStreamWriter.Write(fsoFileInfo.Data);
                    fileStreamWriter.Close();
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Update application package files exception: " + ex.Message);
            }
        }

        public void ZipUpdatedFiles(string importUpdatedFilePath)
        {
            try
            {
                using var stream = File.Create(importUpdatedFilePath);
                // The archive is declared after the stream, so it is disposed first and writes its
                // central directory before the stream closes.
                using var archive = new ZipArchive(stream, ZipArchiveMode.Create, true);
                var importPath = ApplicationPackageImportPath;
                // Only top-level files are taken, and each is stored under its bare file name.
                var importPathEntries = Directory.GetFiles(importPath);
                foreach (var importPathEntry in importPathEntries)
                {
                    // Files whose path contains apppkg are left out, which excludes the output
                    // archive being written into this same folder.
                    if (!importPathEntry.Contains(APPLICATION_PACKAGE_FILE_EXTENSION))
                    {
                        archive.CreateEntryFromFile(importPathEntry,
                            Path.GetFileName(importPathEntry));
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Zip application package exception: " + ex.Message);
            }
        }

        public void CleanImportPath()
        {
            if (Directory.Exists(ApplicationPackageImportPath))
            {
                // Deleting recursively and then recreating leaves an empty folder. This also
                // removes the archive built by a previous import.
                Directory.Delete(ApplicationPackageImportPath, true);
            }

            Directory.CreateDirectory(ApplicationPackageImportPath);
        }

        public string GetImportUpdatedFilePath()
        {
            // A fresh short Guid keeps each output archive name distinct. The file lives inside
            // the scratch folder, so the next clean deletes it.
            var filename = Guid.NewGuid().ToShortGuid();
            return Path.Combine(ApplicationPackageImportPath, $"{filename}.{APPLICATION_PACKAGE_FILE_EXTENSION}");
        }

        /// <summary>
        /// Load all the file data as a string.
        /// </summary>
        public virtual string ReadFsoFileData(string fsoFilePath)
        {
            // Reads the entire file into one string.
            return File.ReadAllText(fsoFilePath);
        }
    }

    public class ApplicationPackageZipEntriesInfo
    {
        public string ServerApplicationPackageFilePath { get; set; }

        /// <summary>
        /// Initialised to an empty list so entries can be added without a null check.
        /// </summary>
        public List<ApplicationPackageFsoFileInfo> FsoFileInfos { get; set; } = new List<ApplicationPackageFsoFileInfo>();
    }
}
