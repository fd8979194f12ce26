/*
 * Generates the XML definition of a data-source workflow whose start parameters carry paging,
 * grouping, search and sort settings. The flow is a start step, an assignment that sets TotalCount
 * to 0, a table step that fills Output, and an end step. ToString interpolates
 * CreateInputVariables into all three start-parameter schemas and CreateOutputVariable into the
 * output schema. So, unlike the plain data-source template, the model's OutputVariable reaches the
 * document, and the input schema is written in one place only.
 */
using ElbeRix.Flow.Communication.DC.Portal;

namespace ElbeRix.Flow.Server.Services.Portal.Templates
{
    /// <summary>
    /// The header names TotalCount and Output in OutputVariableNames and sets
    /// PredefinedWorkflowInput to DataSourceWithPagingAndFiltering. The text of
    /// OutputVariableCollection's schema after Input*() is WorkflowModel.OutputVariable, inserted
    /// as is after a comma and a space.
    /// </summary>
    public class DataSourceWorkflowWithPagingAndFilteringTemplate : BaseWorkflowTemplate
    {
        /// <summary>
        /// Only passes the model on to BaseWorkflowTemplate, where CreateOutputVariable reads it as
        /// WorkflowModel.
        /// </summary>
        public DataSourceWorkflowWithPagingAndFilteringTemplate(SharedPortalWorkflow workflowModel) : base(workflowModel)
        {
        }

        public override string CreateInputVariables()
        {
            // The schema is fixed: Input with no columns, then QuerySettings holding PageSize,
            // PageNumber, Group(Code, OrderBy), Search*(...) and Sort(Code, OrderBy). Search holds
            // Key, Value, Operator, Editor and Logic and a nested Predicates*(...) with the same
            // five fields. Entries here are separated by a comma and a space, unlike the
            // comma-only join in the CRUD template. ToString inserts this value three times, so
            // one edit here changes every start schema together.
            return "Input*(), QuerySettings(PageSize, PageNumber, Group(Code, OrderBy), Search*(Key, Value, Operator, Editor, Logic, Predicates*(Key, Value, Operator, Editor, Logic)), Sort(Code, OrderBy))";
        }

        public override string CreateOutputVariable()
        {
            // The value is not checked. A null OutputVariable interpolates as empty text and
            // leaves the output schema as "Input*(), ".
            return WorkflowModel.OutputVariable;
        }

        /// <summary>
        /// Each call rebuilds the string and evaluates CreateInputVariables three times and
        /// CreateOutputVariable once. The flow runs through arrow 1 from initial step 0 to
        /// assignment 3, arrow 4 from 3 to table item 6, and arrow 7 from 6 to end item 8. Each
        /// item names those arrow Ids in its connector lists. Labels 2 and 5 attach to items 3 and
        /// 6 through ParentItemId. Elements are listed out of flow order, so the arrows alone
        /// define the sequence.
        /// </summary>
        public override string ToString()
        {
            // The assignment step's configuration writes the expression 0 into TotalCount before
            // the table step runs. The table step's TableCreationConfiguration targets Output with
            // serialized DataSet XML: an inline XSD with one optional string column, column1, and
            // a diffgram holding a single inserted row that has no values. The string starts
            // directly with the XML declaration, which must have nothing before it. Indentation
            // inside the literal becomes part of the output, doubled quotes yield single quotes,
            // and a literal brace would need doubling because of the $ prefix.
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
                    <Schema>{CreateInputVariables()}</Schema>
                    </PredefinedStartParameters>
                    <StartParameters>
                      <Schema>{CreateInputVariables()}</Schema>
                    </StartParameters>
                    <OutputVariableCollection>
                      <Schema>Input*(), {CreateOutputVariable()}</Schema>
                    </OutputVariableCollection>
                    <PublicVariables />
                    <OutputVariableNames>
                      <string>TotalCount</string>
                      <string>Output</string>
                    </OutputVariableNames>
                    <PredefinedWorkflowInput>DataSourceWithPagingAndFiltering</PredefinedWorkflowInput>
                  </Header>
                  <Elements>
                    <Base xsi:type=""Arrow"">
                      <Type>Sequence</Type>
                      <Id>1</Id>
                      <SinkItemId>0</SinkItemId>
                      <TargetItemId>3</TargetItemId>
                      <Joints />
                      <Text />
                      <Attachments />
                    </Base>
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
                      <Id>4</Id>
                      <SinkItemId>3</SinkItemId>
                      <TargetItemId>6</TargetItemId>
                      <Joints />
                      <Text />
                      <Attachments />
                    </Base>
                    <Base xsi:type=""Item"">
                      <Tag xsi:type=""InitialStepConfiguration"">
                        <IsStartableWithoutParameters>true</IsStartableWithoutParameters>
                        <StartParameters>
                            <Schema>{CreateInputVariables()}</Schema>
                        </StartParameters>
                      </Tag>
                      <Id>0</Id>
                      <IncomingConnectorIds />
                      <OutgoingConnectorIds>
                        <string>1</string>
                      </OutgoingConnectorIds>
                      <Type>InitialStepItem</Type>
                      <Location>
                        <X>-396</X>
                        <Y>-38</Y>
                      </Location>
                      <Size>
                        <Width>42</Width>
                        <Height>42</Height>
                      </Size>
                      <ItemColor xsi:nil=""true"" />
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
                        <X>220.5</X>
                        <Y>-38</Y>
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
                        <string>4</string>
                      </IncomingConnectorIds>
                      <OutgoingConnectorIds>
                        <string>7</string>
                      </OutgoingConnectorIds>
                      <Type>TableItem</Type>
                      <Location>
                        <X>-73.5</X>
                        <Y>-38</Y>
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
                        <X>-69</X>
                        <Y>15</Y>
                      </Location>
                      <Size>
                        <Width>33</Width>
                        <Height>13</Height>
                      </Size>
                    </Base>
                    <Base xsi:type=""Item"">
                      <Tag xsi:type=""AssignmentConfiguration"">
                        <Assignments>
                          <Assignment>
                            <TargetVariable>TotalCount</TargetVariable>
                            <Expression>0</Expression>
                          </Assignment>
                        </Assignments>
                      </Tag>
                      <Id>3</Id>
                      <IncomingConnectorIds>
                        <string>1</string>
                      </IncomingConnectorIds>
                      <OutgoingConnectorIds>
                        <string>4</string>
                      </OutgoingConnectorIds>
                      <Type>AssignmentItem</Type>
                      <Location>
                        <X>-175.5</X>
                        <Y>-38</Y>
                      </Location>
                      <Size>
                        <Width>42</Width>
                        <Height>42</Height>
                      </Size>
                      <ItemColor xsi:nil=""true"" />
                    </Base>
                    <Base xsi:type=""Label"">
                      <Id>2</Id>
                      <ParentItemId>3</ParentItemId>
                      <Text>Assignment</Text>
                      <Location>
                        <X>-188</X>
                        <Y>15</Y>
                      </Location>
                      <Size>
                        <Width>67</Width>
                        <Height>13</Height>
                      </Size>
                    </Base>
                  </Elements>
                  <SwimLineXmls />
                  <SwimLanePhaseXmls />
                </Container>";
        }
    }
}
