/*
 * Specializes the generic wrapped collection for certificate identifiers, wrapping each OPC
 * CertificateIdentifier in the given list as a CertificateIdentifierWrapper through
 * CreateWrappedInstance.
 */
using System.Collections.Generic;

namespace ElbeRix.Flow.Connector.OPCUA.Configuration
{
    public class CertificateIdentifierCollectionWrapper : WrappedCollection<CertificateIdentifierWrapper, Opc.Ua.CertificateIdentifier>
    {
        public CertificateIdentifierCollectionWrapper(List<Opc.Ua.CertificateIdentifier> collection) : base(collection)
        {
        }

        public override CertificateIdentifierWrapper CreateWrappedInstance(Opc.Ua.CertificateIdentifier obj)
        {
            return new CertificateIdentifierWrapper(obj);
        }
    }
}
