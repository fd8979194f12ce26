namespace P6WSStubs.Ws.P6.RoleRate {
    /// <remarks/>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://xmlns.oracle.com/Primavera/P6/WS/RoleRate/V1")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.1026")]
    public enum RoleRateFieldType {
        
        /// <remarks/>
        CreateDate,
        
        /// <remarks/>
        CreateUser,
        
        /// <remarks/>
        LastUpdateDate,
        
        /// <remarks/>
        LastUpdateUser,
        
        /// <remarks/>
        ObjectId,
        
        /// <remarks/>
        PricePerUnit,
        
        /// <remarks/>
        PricePerUnit2,
        
        /// <remarks/>
        PricePerUnit3,
        
        /// <remarks/>
        PricePerUnit4,
        
        /// <remarks/>
        PricePerUnit5,
        
        /// <remarks/>
        RoleId,
        
        /// <remarks/>
        RoleName,
        
        /// <remarks/>
        RoleObjectId,
    }
}
