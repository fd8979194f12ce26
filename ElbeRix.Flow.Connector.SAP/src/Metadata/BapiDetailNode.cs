/*
 * Copies one DataRow of BAPI metadata into an object with one string property per column. All
 * values are read once, in the constructor.
 */
using System;
using System.Data;

namespace ElbeRix.Flow.Connector.SAP.Metadata
{
  public class BapiDetailNode
  {
    /// <summary>
    /// Every column named below must exist in the row's table, or the indexer throws. A DBNull cell
    /// becomes an empty string through ToString.
    /// </summary>
    public BapiDetailNode(DataRow row)
    {
      AbapName = row["ABAPNAME"].ToString();
      BapiName = row["BAPINAME"].ToString();
      BapiText = row["BAPI_TEXT"].ToString();
      BapiAG = row["BAPI_AG"].ToString();
      BapiRel = row["BAPI_REL"].ToString();
      BoDocu = row["BO_DOCU"].ToString();
      BoText = row["BO_TEXT"].ToString();
      Changer = row["CHANGER"].ToString();
      Component = row["COMP"].ToString();
      CreaRel = row["CREA_REL"].ToString();
      Creator = row["CREATOR"].ToString();
      FmDocu = row["FM_DOCU"].ToString();
      FuncRel = row["FUNC_REL"].ToString();
      // IsInterface and Obsolete stay as the raw cell text, not booleans, so callers must compare
      // the string values themselves.
      IsInterface = row["ISINTERFAC"].ToString();
      MesType = row["MESTYPE"].ToString();
      ObjectName = row["OBJECTNAME"].ToString();
      ObjectType = row["OBJECTTYPE"].ToString();
      Obsolete = row["OBSOLETE"].ToString();
      SourceSys = row["SOURCESYS"].ToString();
      // UDate holds the cell's ToString text. For a DateTime column that text follows the current
      // culture.
      UDate = row["UDATE"].ToString();
      Verb = row["VERB"].ToString();
    }
    /// <summary>
    /// Private setters mean that only the constructor sets these values.
    /// </summary>
    public string AbapName { get; private set; }
    public string BapiName { get; private set; }
    public string BapiText { get; private set; }
    public string BapiAG { get; private set; }
    public string BapiRel { get; private set; }
    public string BoDocu { get; private set; }
    public string BoText { get; private set; }
    public string Changer { get; private set; }
    public string Component { get; private set; }
    public string CreaRel { get; private set; }
    public string Creator { get; private set; }
    public string FmDocu { get; private set; }
    public string FuncRel { get; private set; }
    public string IsInterface { get; private set; }
    public string MesType { get; private set; }
    public string ObjectName { get; private set; }
    public string ObjectType { get; private set; }
    public string Obsolete { get; private set; }
    public string SourceSys { get; private set; }
    public string UDate { get; private set; }
    public string Verb { get; private set; }
  }
}
