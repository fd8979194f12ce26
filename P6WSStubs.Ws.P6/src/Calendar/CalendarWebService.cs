namespace P6WSStubs.Ws.P6.Calendar {

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://xmlns.oracle.com/Primavera/P6/WS/Calendar/V1")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.1026")]
    public enum CalendarFieldType {

        BaseCalendarObjectId,

        CreateDate,

        CreateUser,

        HolidayOrExceptions,

        HoursPerDay,

        HoursPerMonth,

        HoursPerWeek,

        HoursPerYear,

        IsBaseline,

        IsDefault,

        IsPersonal,

        IsTemplate,

        LastUpdateDate,

        LastUpdateUser,

        Name,

        ObjectId,

        ProjectObjectId,

        StandardWorkWeek,

        Type,
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://xmlns.oracle.com/Primavera/P6/WS/Calendar/V1")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.1026")]
    public enum CalendarStandardWorkHoursDayOfWeek {

        Sunday,

        Monday,

        Tuesday,

        Wednesday,

        Thursday,

        Friday,

        Saturday,
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://xmlns.oracle.com/Primavera/P6/WS/Calendar/V1")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.1026")]
    public enum CalendarType {

        Global,

        Project,

        Resource,
    }
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.1")]
    public delegate void CreateCalendarsCompletedEventHandler(object sender, CreateCalendarsCompletedEventArgs e);
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.1")]
    public delegate void DeleteCalendarsCompletedEventHandler(object sender, DeleteCalendarsCompletedEventArgs e);
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.1")]
    public delegate void ReadCalendarsCompletedEventHandler(object sender, ReadCalendarsCompletedEventArgs e);
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.1")]
    public delegate void UpdateCalendarsCompletedEventHandler(object sender, UpdateCalendarsCompletedEventArgs e);
}
