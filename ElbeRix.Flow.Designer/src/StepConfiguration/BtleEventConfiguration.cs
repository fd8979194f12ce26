/*
 * Describes a BTLE event source by device type name, service and characteristic UUIDs and data
 * type, each property labelled through its FriendlyName attribute.
 */
using ElbeRix.Framework;
using System;

namespace ElbeRix.Flow.Designer.StepConfiguration
{
    [Serializable()]
    public class BtleEventConfiguration
    {
        [FriendlyName("Device Type Name")]
        public string DeviceFriendlyName { get; set; }

        [FriendlyName("Device Service UUID")]
        public string ServiceUuid { get; set; }

        [FriendlyName("Characteristic UUID")]
        public string CharacteristicUuid { get; set; }

		[FriendlyName("Data Type")]
		public BtleDataType DataType { get; set; }
	}
}
