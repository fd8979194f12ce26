/*
 * Immutable, serializable settings for event steps: an EventTriggerConfiguration pairs the name of
 * the variable an event is written to and a filter expression with one TriggerConfiguration. The
 * concrete subclass of that trigger tells which kind of event is awaited: a BTLE characteristic
 * (service, characteristic and data type), a timer interval, or a scanner.
 */
using System;
using ElbeRix.Flow.Engine.Scripting;

namespace ElbeRix.Flow.Engine.Model.Triggers
{
    /// <summary>What an event step waits for (a BLE characteristic, a timer, a scanner).</summary>
    [Serializable]
    public abstract class TriggerConfiguration
    {
    }

    /// <summary>The event of an event step: the trigger, the filter the event must pass and the variable it is written to.</summary>
    [Serializable]
    public class EventTriggerConfiguration
    {
        /// <summary>
        /// No argument is checked, so a null name, filter or trigger is stored as given.
        /// </summary>
        public EventTriggerConfiguration(string targetVariableName, FlowScriptExpression filter, TriggerConfiguration trigger)
        {
            TargetVariableName = targetVariableName;
            Filter = filter;
            Trigger = trigger;
        }

        public string TargetVariableName { get; }

        public FlowScriptExpression Filter { get; }

        public TriggerConfiguration Trigger { get; }
    }

    /// <summary>
    /// Auto is the first member, so it is the enum's default value (0) when no data type is set.
    /// </summary>
    public enum BtleTriggerDataType
    {
        Auto,
        String,
        StringList,
        Json,
        UInt16,
        UInt32,
        Int16,
        Int32,
        Binary
    }

    [Serializable]
    public class BtleTriggerConfiguration : TriggerConfiguration
    {
        public BtleTriggerConfiguration(Guid serviceUuid, Guid characteristicUuid, BtleTriggerDataType dataType)
        {
            ServiceUuid = serviceUuid;
            CharacteristicUuid = characteristicUuid;
            DataType = dataType;
        }

        public Guid ServiceUuid { get; }

        public Guid CharacteristicUuid { get; }

        public BtleTriggerDataType DataType { get; }
    }

    [Serializable]
    public class TimerTriggerConfiguration : TriggerConfiguration
    {
        /// <summary>
        /// The interval is stored as given, with no check for zero, negative or non-finite values.
        /// </summary>
        public TimerTriggerConfiguration(double milliseconds)
        {
            Milliseconds = milliseconds;
        }

        public double Milliseconds { get; }
    }

    /// <summary>
    /// It carries no settings, so only the subclass type marks a scanner trigger.
    /// </summary>
    [Serializable]
    public class ScannerTriggerConfiguration : TriggerConfiguration
    {
    }
}
