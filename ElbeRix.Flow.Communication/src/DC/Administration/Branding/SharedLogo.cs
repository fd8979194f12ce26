/*
 * A logo as exchanged with the server: its raw bytes in Data, plus the file name and file-server
 * name.
 */
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Communication.DC.Administration.Branding
{
    public class SharedLogo
    {
        public Guid Identifier { get; set; }
        public string FileServerName { get; set; }
        public byte[] Data { get; set; }
        public string FileName { get; set; }
    }
}
