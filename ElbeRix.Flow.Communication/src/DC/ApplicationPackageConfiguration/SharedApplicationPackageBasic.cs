/*
 * Summarises an application package: id, folder, name, lock flag, metadata, image string and
 * background colour index.
 */
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Communication.DC.ApplicationPackageConfiguration
{
    public class SharedApplicationPackageBasic
    {
        public Guid Identifier { get; set; }
        public SharedApplicationPackageMetaData MetaData { get; set; }
        public bool Locked { get; set; }
        public int BackgroundColorIndex { get; set; }
        /// <summary>
        /// A string, unlike the int BackgroundColorIndex beside it.
        /// </summary>
        public string BackroundColorIndexChanged { get; set; }
        public string ImageString { get; set; }
        public string Name { get; set; }
        public Guid FolderIdentifier { get; set; }
    }
}
