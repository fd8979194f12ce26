/*
 * Exposes an OPC UA IssuedIdentityToken's token bytes and encryption algorithm name to the
 * property grid, reading and writing the wrapped token directly; unlike the other wrappers, the
 * constructor does not substitute a new token for null.
 */
using System.ComponentModel;
using System.Windows.Forms;
using ElbeRix.Controls;
using ElbeRix.Controls.PropertyGrid;
using Opc.Ua;

namespace ElbeRix.Flow.Connector.OPCUA.Configuration
{
    public class IssuedIdentityTokenWrapper : WrappedOPCType<IssuedIdentityToken>
    {
        public IssuedIdentityTokenWrapper(IssuedIdentityToken opcType) : base(opcType)
        {
        }

        [DisplayName("Token data")]
        public byte[] TokenData
        {
            get => OPCType.TokenData;
            set => OPCType.TokenData = value;
        }

        [DisplayName("Encryption algorithm")]
        public string EncryptionAlgorithm
        { 
            get => OPCType.EncryptionAlgorithm; 
            set => OPCType.EncryptionAlgorithm = value; 
        }
    }
}
