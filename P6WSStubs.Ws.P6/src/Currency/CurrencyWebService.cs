namespace P6WSStubs.Ws.P6.Currency {

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.1")]
    public delegate void CreateCurrenciesCompletedEventHandler(object sender, CreateCurrenciesCompletedEventArgs e);

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://xmlns.oracle.com/Primavera/P6/WS/Currency/V1")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.1026")]
    public enum CurrencyDecimalSymbol {

        Period,

        Comma,
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://xmlns.oracle.com/Primavera/P6/WS/Currency/V1")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.1026")]
    public enum CurrencyDigitGroupingSymbol {

        Period,

        Comma,
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://xmlns.oracle.com/Primavera/P6/WS/Currency/V1")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.1026")]
    public enum CurrencyFieldType {

        CreateDate,

        CreateUser,

        DecimalPlaces,

        DecimalSymbol,

        DigitGroupingSymbol,

        ExchangeRate,

        Id,

        IsBaseCurrency,

        LastUpdateDate,

        LastUpdateUser,

        Name,

        NegativeSymbol,

        ObjectId,

        PositiveSymbol,

        Symbol,
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://xmlns.oracle.com/Primavera/P6/WS/Currency/V1")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.1026")]
    public enum CurrencyNegativeSymbol {

        [System.Xml.Serialization.XmlEnumAttribute("(#1.1)")]
        Item11,

        [System.Xml.Serialization.XmlEnumAttribute("-#1.1")]
        Item111,

        [System.Xml.Serialization.XmlEnumAttribute("#-1.1")]
        Item112,

        [System.Xml.Serialization.XmlEnumAttribute("#1.1-")]
        Item113,

        [System.Xml.Serialization.XmlEnumAttribute("(1.1#)")]
        Item114,

        [System.Xml.Serialization.XmlEnumAttribute("-1.1#")]
        Item115,

        [System.Xml.Serialization.XmlEnumAttribute("1.1-#")]
        Item116,

        [System.Xml.Serialization.XmlEnumAttribute("1.1#-")]
        Item117,

        [System.Xml.Serialization.XmlEnumAttribute("-1.1 #")]
        Item118,

        [System.Xml.Serialization.XmlEnumAttribute("-# 1.1")]
        Item119,

        [System.Xml.Serialization.XmlEnumAttribute("1.1 #-")]
        Item1110,

        [System.Xml.Serialization.XmlEnumAttribute("# 1.1-")]
        Item1111,

        [System.Xml.Serialization.XmlEnumAttribute("# -1.1")]
        Item1112,

        [System.Xml.Serialization.XmlEnumAttribute("1.1- #")]
        Item1113,

        [System.Xml.Serialization.XmlEnumAttribute("(# 1.1)")]
        Item1114,

        [System.Xml.Serialization.XmlEnumAttribute("(1.1 #)")]
        Item1115,
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://xmlns.oracle.com/Primavera/P6/WS/Currency/V1")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.1026")]
    public enum CurrencyPositiveSymbol {

        [System.Xml.Serialization.XmlEnumAttribute("#1.1")]
        Item11,

        [System.Xml.Serialization.XmlEnumAttribute("1.1#")]
        Item111,

        [System.Xml.Serialization.XmlEnumAttribute("# 1.1")]
        Item112,

        [System.Xml.Serialization.XmlEnumAttribute("1.1 #")]
        Item113,
    }
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.1")]
    public delegate void DeleteCurrenciesCompletedEventHandler(object sender, DeleteCurrenciesCompletedEventArgs e);
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.1")]
    public delegate void ReadCurrenciesCompletedEventHandler(object sender, ReadCurrenciesCompletedEventArgs e);
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.1")]
    public delegate void UpdateCurrenciesCompletedEventHandler(object sender, UpdateCurrenciesCompletedEventArgs e);
}
