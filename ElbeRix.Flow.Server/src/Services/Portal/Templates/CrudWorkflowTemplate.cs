/*
 * Generates the XML definition of a three-step workflow (start, one machine task, end) whose start
 * parameters are a schema string built from the portal model's input table. CreateInputVariables
 * produces that schema from WorkflowModel. ToString embeds it twice into an otherwise fixed
 * document: once in the header's StartParameters and once in the initial step's configuration. The
 * header marks the predefined input as Empty and declares no outputs.
 */
using ElbeRix.Flow.Communication.DC.Portal;
using System.Linq;

namespace ElbeRix.Flow.Server.Services.Portal.Templates
{
    public class CrudWorkflowTemplate : BaseWorkflowTemplate
    {
        /// <summary>
        /// Only passes the model on to BaseWorkflowTemplate, which exposes it as WorkflowModel.
        /// </summary>
        public CrudWorkflowTemplate(SharedPortalWorkflow workflowModel) : base(workflowModel)
        {
        }

        public override string CreateInputVariables()
        {
            // Single throws InvalidOperationException unless InputVariables holds exactly one
            // entry. That entry's Children list supplies the column names, in their stored order.
            var variables = WorkflowModel.InputVariables.Select(x => x.Children).Single().ToList();

            // Even with no children the schema keeps the Type column. For example, table Orders
            // gives Orders*(Type).
            if (!variables.Any())
            {
                return WorkflowModel.InputTableName + "*(Type)";
            }
            else
            {
                // Names are joined with commas and no spaces, and Type is always appended last.
                // Children Id and Name under table Orders give Orders*(Id,Name,Type).
                return WorkflowModel.InputTableName + "*(" + string.Join(",", variables.Select(x => x.Name)) + ",Type)";
            }
        }

        public override string CreateOutputVariable()
        {
            throw new System.NotImplementedException();
        }

        /// <summary>
        /// Each call builds a new string and runs CreateInputVariables twice, and both results go
        /// into the document unchanged. The order of entries under Elements is not the order of the
        /// flow; only the arrows' item references define the flow.
        /// </summary>
        public override string ToString()
        {
            // The verbatim interpolated string begins directly with the XML declaration, which is
            // only well-formed when nothing comes before it. A doubled quote yields one quote, and
            // any literal brace added here must be doubled. Arrow entries link SinkItemId to
            // TargetItemId, and each item names those arrow Ids in its Outgoing and Incoming
            // lists. Arrow 1 runs from initial step 0 to machine task 3, and arrow 4 runs from 3
            // to end item 5. Ids are shared by arrows, items and labels and must stay unique.
            // Label 2 attaches to item 3 through ParentItemId.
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
                            </Strings>
                          </Title>
                          <IconStringName />
                          <BackgroundHtmlColor />
                          <Type>User</Type>
                        </Properties>
                        <PredefinedStartParameters>
                          <Schema />
                        </PredefinedStartParameters>
                        <StartParameters>
                          <Schema>{CreateInputVariables()}</Schema>
                        </StartParameters>
                        <OutputVariableCollection>
                          <Schema />
                        </OutputVariableCollection>
                        <PublicVariables />
                        <OutputVariableNames />
                        <PredefinedWorkflowInput>Empty</PredefinedWorkflowInput>
                      </Header>
                      <Elements>
                        <Base xsi:type=""Arrow"">
                          <Type>Sequence</Type>
                          <Id>4</Id>
                          <SinkItemId>3</SinkItemId>
                          <TargetItemId>5</TargetItemId>
                          <Joints />
                          <Text />
                          <Attachments />
                        </Base>
                        <Base xsi:type=""Arrow"">
                          <Type>Sequence</Type>
                          <Id>1</Id>
                          <SinkItemId>0</SinkItemId>
                          <TargetItemId>3</TargetItemId>
                          <Joints />
                          <Text />
                          <Attachments />
                        </Base>
                        <Base xsi:type=""Item"">
                          <Id>3</Id>
                          <IncomingConnectorIds>
                            <string>1</string>
                          </IncomingConnectorIds>
                          <OutgoingConnectorIds>
                            <string>4</string>
                          </OutgoingConnectorIds>
                          <Type>MachineTaskItem</Type>
                          <Location>
                            <X>-133</X>
                            <Y>-68</Y>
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
                          <Text>Machine Step</Text>
                          <Location>
                            <X>-150.5</X>
                            <Y>-15</Y>
                          </Location>
                          <Size>
                            <Width>77</Width>
                            <Height>13</Height>
                          </Size>
                        </Base>
                        <Base xsi:type=""Item"">
                          <Id>5</Id>
                          <IncomingConnectorIds>
                            <string>4</string>
                          </IncomingConnectorIds>
                          <OutgoingConnectorIds />
                          <Type>EndItem</Type>
                          <Location>
                            <X>60</X>
                            <Y>-68</Y>
                          </Location>
                          <Size>
                            <Width>42</Width>
                            <Height>42</Height>
                          </Size>
                          <ItemColor xsi:nil=""true"" />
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
                            <X>-333</X>
                            <Y>-68</Y>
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
