/*
 * Runs a non-query command in which bind variables prefixed out_ are treated as outputs and the
 * rest as inputs, and returns the output values keyed by name without the prefix. Execute copies
 * the inputs and lets the database language rewrite output parameters and record any renamed
 * names. It then builds a parameterized command, executes it and reads back every Output-direction
 * parameter. ExecuteLooped runs Execute once per input set as its results are enumerated, and the
 * optional iterator name is carried along when the text is replaced.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using ElbeRix.Flow.Engine.Model.Variables;
using Oracle.ManagedDataAccess.Client;

namespace ElbeRix.Flow.Connector.Database
{
    internal class Script : Command
    {
        public Script(string commandText, DatabaseLanguage language, string iterator = null)
            : base(language.RemoveComments(commandText), language)
        {
            IteratorName = iterator;
        }

        public bool HasIterator { get { return IteratorName != null; } }

        public string IteratorName { get; private set; }

        public IEnumerable<string> InputVariables
        {
            // A name starting with out_ is never an input, not even the bare out_, which is also
            // not an output because outputs need more than four characters.
            get { return BindVariables.Where(v => !v.StartsWith("out_")); }
        }

        public IEnumerable<string> OutputVariables
        {
            // The prefix is cut off, e.g. out_total yields total.
            get { return BindVariables.Where(v => v.Length > 4 && v.StartsWith("out_")).Select(v => v.Substring(4)); }
        }

        public IDictionary<string, DatabaseValue> Execute(IDbConnection connection, IDbTransaction transaction, IDictionary<string, object> inputs)
        {
            // Only input variables must be supplied; output variables are not looked up in the
            // inputs.
            if (InputVariables.Any(v => !inputs.ContainsKey(v)))
            {
                throw new MissingParameterException(InputVariables.First(v => !inputs.ContainsKey(v)));
            }

            using (var command = DBLanguage.CreateCommand(connection))
            {
                // We need to do this to make sure variables in the input
                // are not changed, since we remove the out_ in order to comply with postgres!
                // Must make a copy of those variables, and keep track.

                command.Transaction = transaction;

                var inputCopy = new Dictionary<string, object>(inputs);

                // Keep track of the mapping because if we had to rename parameters
                // to comply with postgres, it would be much more challenging to map the output.
                var mapping = new Dictionary<string, string>();

                var commandText = CommandText;
                commandText = DBLanguage.ReplaceOutputParameters(commandText, OutputVariables, inputCopy, mapping);

                // The rewritten text, not CommandText, is both washed and parameterized, so the
                // two forms agree.
                var parameterizedCommand = DBLanguage.CreateWithParameters(command, commandText, DatabaseLanguage.WashCommandText(commandText), inputCopy);

                try
                {
                    command.CommandText = parameterizedCommand.CommandText;

                    command.AddParameters(parameterizedCommand.Parameters.Select(p => p.DbParameter));

                    command.ExecuteNonQuery();
                }
                catch (Exception exception)
                {
                    // IFS framework errors surface as their innermost exception, and others are
                    // rethrown unchanged.
                    if (IsIfsFndException(exception))
                    {
                        Exception e = exception;
                        while (e.InnerException != null)
                        {
                            e = e.InnerException;
                        }
                        throw e;
                    }
                    throw;
                }



                var result = new Dictionary<string, DatabaseValue>();

                // Only Output-direction parameters are reported; InputOutput and ReturnValue
                // parameters are ignored.
                foreach (var p in parameterizedCommand.Parameters.Where(p => p.DbParameter.Direction == ParameterDirection.Output))
                {
                    var outputParameterName = p.Name;
                    if (mapping.ContainsKey(outputParameterName))
                    {
                        // A renamed parameter is mapped back to its out_ name first, because
                        // Substring(4) expects the four-character out_ prefix, e.g. out_total
                        // gives total.
                        outputParameterName = mapping[outputParameterName];
                    }
                    var name = outputParameterName.Substring(4);
                    // The value's runtime type, not the parameter's DbType, becomes the field
                    // type.
                    result.Add(name, new DatabaseValue(p.DbParameter.Value, p.DbParameter.Value.GetType()));
                }

                // Oracle commands also get each parameter disposed and the connection reference
                // cleared before disposal, and the using block disposes the command again
                // afterwards.
                if (command is OracleCommand cmd)
                {
                    //Ensure that all oracle parameters gets disposed.
                    foreach (OracleParameter param in cmd.Parameters)
                    {
                        param.Dispose();
                    }
                    cmd.Connection = null;
                    cmd.Dispose();
                }
                return result;
            }
        }
        public IEnumerable<IDictionary<string, DatabaseValue>> ExecuteLooped(IDbConnection connection, IDbTransaction transaction, IEnumerable<IDictionary<string, object>> inputs)
        {
            foreach (var input in inputs)
            {
                // Each input set runs on the same connection and transaction, only as the caller
                // enumerates the results.
                yield return Execute(connection, transaction, input);
            }
        }

        public override Command WithCommandText(string newCommandText)
        {
            // The iterator name carries over to the copy.
            return new Script(newCommandText, DBLanguage, IteratorName);
        }
    }
}
