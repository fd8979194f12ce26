/*
 * Generates the XML definition of a data-source workflow: a start step leads to a table step that
 * fills the Output variable, which then leads to an end step. Every value in the document is a
 * literal, so the XML does not depend on WorkflowModel at all. CreateInputVariables and
 * CreateOutputVariable are this template's answers to BaseWorkflowTemplate's overrides, but
 * ToString calls neither of them.
 */
using ElbeRix.Flow.Communication.DC.Portal;

namespace ElbeRix.Flow.Server.Services.Portal.Templates
{
    /// <summary>
    /// The header fixes the output side of the document. OutputVariableNames lists Output, and
    /// OutputVariableCollection declares Output*(column1), while every start-parameter schema is
    /// Input*(). PredefinedWorkflowInput is DataSource here, against Empty in the CRUD template and
    /// DataSourceWithPagingAndFiltering in the paging template.
    /// </summary>
    public class DataSourceWorkflowTemplate : BaseWorkflowTemplate
    {
        /// <summary>
        /// The model is kept by BaseWorkflowTemplate as WorkflowModel, and in this class only
        /// CreateOutputVariable reads it.
        /// </summary>
        public DataSourceWorkflowTemplate(SharedPortalWorkflow workflowModel) : base(workflowModel)
        {
        }

        public override string CreateInputVariables()
        {
            // The input schema is fixed: a single Input entry with an empty column list, whatever
            // the model holds. The same text is written out literally three times in ToString
            // (PredefinedStartParameters, StartParameters and the initial step's configuration),
            // so editing the value returned here does not change the generated document.
            return "Input*()";
        }

        public override string CreateOutputVariable()
        {
            // Returns the model's value without checking it. The document's own output schema,
            // Output*(column1), is written as a literal and is not taken from this value.
            return WorkflowModel.OutputVariable;
        }

        /// <summary>
        /// No values are interpolated, so every call returns a new string with identical content.
        /// Arrow 1 runs from initial step 0 to table item 6, and arrow 7 runs from 6 to end item 8.
        /// Each item lists those arrow Ids in its connector lists, and label 5 attaches to item 6
        /// through ParentItemId. Elements are listed out of flow order, and the arrows alone define
        /// the sequence, so any added step needs matching Ids on both its arrows and its items.
        /// </summary>
        public override string ToString()
        {
            // The table step's TableCreationConfiguration targets Output and holds serialized
            // DataSet XML. An inline XSD declares a table Output with one optional string column,
            // column1. A diffgram follows with one inserted row, Output1 at rowOrder 0, that has
            // no column values, which minOccurs 0 allows. The string starts directly with the XML
            // declaration, which must have nothing before it. In this $@ literal a doubled quote
            // yields one quote, and a literal brace would have to be doubled.
            return $@"<?xml version=""1.0"" encoding=""utf-16""?>
                        <Container xmlns:xsi=""http://www.w3.org/2001/XMLSchema-instance"" xmlns:xsd=""http://www.w3.org/2001/XMLSchema"">
                          <Header>
                            <VersionId>00000000-0000-0000-0000-000000000000</VersionId>      
                            <LanguageCodes>
                              <string>en</string>
                            </LanguageCodes>
                            <DefaultLanguageCode>en</DefaultLanguageCode>
                            <Properties>
                              <Title>
                                <Strings>
                                  <LanguageString>
                                    <LanguageCode>en</LanguageCode>
                                    <Text />
                                  </LanguageString>
                                  <LanguageString>
                                    <LanguageCode>sv</LanguageCode>
                                    <Text />
                                  </LanguageString>
                                </Strings>
                              </Title>
                              <IconStringName />
                              <BackgroundHtmlColor />
                              <Type>User</Type>
                            </Properties>
                            <PredefinedStartParameters>
                              <Schema>Input*()</Schema>
                            </PredefinedStartParameters>
                            <StartParameters>
                              <Schema>Input*()</Schema>
                            </StartParameters>
                            <OutputVariableCollection>
                              <Schema>Output*(column1)</Schema>
                            </OutputVariableCollection>
                            <PublicVariables />
                            <OutputVariableNames>
                              <string>Output</string>
                            </OutputVariableNames>
                            <PredefinedWorkflowInput>DataSource</PredefinedWorkflowInput>
                          </Header>
                          <Elements>
                            <Base xsi:type=""Arrow"">
                              <Type>Sequence</Type>
                              <Id>7</Id>
                              <SinkItemId>6</SinkItemId>
                              <TargetItemId>8</TargetItemId>
                              <Joints />
                              <Text />
                              <Attachments />
                            </Base>
                            <Base xsi:type=""Arrow"">
                              <Type>Sequence</Type>
                              <Id>1</Id>
                              <SinkItemId>0</SinkItemId>
                              <TargetItemId>6</TargetItemId>
                              <Joints />
                              <Text />
                              <Attachments />
                            </Base>
                            <Base xsi:type=""Item"">
                              <Tag xsi:type=""TerminateConfiguration"">
                                <LinkedVersionIdentifier>00000000-0000-0000-0000-000000000000</LinkedVersionIdentifier>
                                <LinkedWorkflowIdentifier>00000000-0000-0000-0000-000000000000</LinkedWorkflowIdentifier>
                              </Tag>
                              <Id>8</Id>
                              <IncomingConnectorIds>
                                <string>7</string>
                              </IncomingConnectorIds>
                              <OutgoingConnectorIds />
                              <Type>EndItem</Type>
                              <Location>
                                <X>272.5</X>
                                <Y>-61</Y>
                              </Location>
                              <Size>
                                <Width>42</Width>
                                <Height>42</Height>
                              </Size>
                              <ItemColor xsi:nil=""true"" />
                            </Base>
                            <Base xsi:type=""Item"">
                              <Tag xsi:type=""TableCreationConfiguration"">
                                <Target>Output</Target>
                                <Data>
                                  <xs:schema id=""NewDataSet"" xmlns="""" xmlns:xs=""http://www.w3.org/2001/XMLSchema"" xmlns:msdata=""urn:schemas-microsoft-com:xml-msdata"">
                                    <xs:element name=""NewDataSet"" msdata:IsDataSet=""true"" msdata:MainDataTable=""Output"" msdata:UseCurrentLocale=""true"">
                                      <xs:complexType>
                                        <xs:choice minOccurs=""0"" maxOccurs=""unbounded"">
                                          <xs:element name=""Output"">
                                            <xs:complexType>
                                              <xs:sequence>
                                                <xs:element name=""column1"" type=""xs:string"" minOccurs=""0"" />
                                              </xs:sequence>
                                            </xs:complexType>
                                          </xs:element>
                                        </xs:choice>
                                      </xs:complexType>
                                    </xs:element>
                                  </xs:schema>
                                  <diffgr:diffgram xmlns:msdata=""urn:schemas-microsoft-com:xml-msdata"" xmlns:diffgr=""urn:schemas-microsoft-com:xml-diffgram-v1"">
                                    <DocumentElement>
                                      <Output diffgr:id=""Output1"" msdata:rowOrder=""0"" diffgr:hasChanges=""inserted"" />
                                    </DocumentElement>
                                  </diffgr:diffgram>
                                </Data>
                              </Tag>
                              <Id>6</Id>
                              <IncomingConnectorIds>
                                <string>1</string>
                              </IncomingConnectorIds>
                              <OutgoingConnectorIds>
                                <string>7</string>
                              </OutgoingConnectorIds>
                              <Type>TableItem</Type>
                              <Location>
                                <X>-184.5</X>
                                <Y>-61</Y>
                              </Location>
                              <Size>
                                <Width>42</Width>
                                <Height>42</Height>
                              </Size>
                              <ItemColor xsi:nil=""true"" />
                            </Base>
                            <Base xsi:type=""Label"">
                              <Id>5</Id>
                              <ParentItemId>6</ParentItemId>
                              <Text>Table</Text>
                              <Location>
                                <X>-180</X>
                                <Y>-8</Y>
                              </Location>
                              <Size>
                                <Width>33</Width>
                                <Height>13</Height>
                              </Size>
                            </Base>
                            <Base xsi:type=""Item"">
                              <Tag xsi:type=""InitialStepConfiguration"">
                                <IsStartableWithoutParameters>true</IsStartableWithoutParameters>
                                <StartParameters>
                                  <Schema>Input*()</Schema>
                                </StartParameters>
                              </Tag>
                              <Id>0</Id>
                              <IncomingConnectorIds />
                              <OutgoingConnectorIds>
                                <string>1</string>
                              </OutgoingConnectorIds>
                              <Type>InitialStepItem</Type>
                              <Location>
                                <X>-305</X>
                                <Y>-61</Y>
                              </Location>
                              <Size>
                                <Width>42</Width>
                                <Height>42</Height>
                              </Size>
                              <ItemColor xsi:nil=""true"" />
                            </Base>
                          </Elements>
                          <SwimLineXmls />
                          <SwimLanePhaseXmls />
                        </Container>";
        }
    }
}
