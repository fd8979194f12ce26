/*
 * Defines the WBS milestone field names that XmlSerializer exchanges as text in the WSExport V2
 * namespace. Renaming a member changes both what is written and what can be read back.
 */
using System;
using System.CodeDom.Compiler;
using System.Web.Services;
using System.Web.Services.Protocols;
using System.Xml.Serialization;

namespace P6WSStubs.Ws.P6.Export
{
    /// <summary>
    /// Values follow declaration order: CreateDate 0, IsCompleted 3, Name 7, ProjectId 9, WBSCode
    /// 12 and Weight 15, the last member.
    /// </summary>
    [XmlType(Namespace = "http://xmlns.oracle.com/Primavera/P6/WS/WSExport/V2")]
    [Serializable, GeneratedCode("System.Xml", "4.0.30319.1026")]
    public enum WBSMilestoneFieldType
    {
        /// <remarks/>
        CreateDate,
        /// <remarks/>
        CreateUser,
        /// <remarks/>
        IsBaseline,
        /// <remarks/>
        IsCompleted,
        /// <remarks/>
        IsTemplate,
        /// <remarks/>
        LastUpdateDate,
        /// <remarks/>
        LastUpdateUser,
        /// <remarks/>
        Name,
        /// <remarks/>
        ObjectId,
        /// <remarks/>
        ProjectId,
        /// <remarks/>
        ProjectObjectId,
        /// <remarks/>
        SequenceNumber,
        /// <remarks/>
        WBSCode,
        /// <remarks/>
        WBSName,
        /// <remarks/>
        WBSObjectId,
        /// <remarks/>
        Weight,
    }
}
