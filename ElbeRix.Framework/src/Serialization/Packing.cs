using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;

namespace ElbeRix.Framework.Serialization
{
    /// <summary>
    /// Makes packing contexts, which pack objects into text (formatter, then writer) and unpack them.
    /// </summary>
    public interface IPackingKit
    {
        PackingContext CreatePackingContext();
    }

    public static class PackingKitExtensions
    {
        /// <summary>
        /// Packs in a new context without services.
        /// </summary>
        public static ValueTask<string> PackAndWrite(this IPackingKit kit, object value) => kit.CreatePackingContext().PackAndWrite(value);

        public static ValueTask<T> ReadAndUnpack<T>(this IPackingKit kit, string text) => kit.CreatePackingContext().ReadAndUnpack<T>(text);
    }

    public class PackingKit : IPackingKit
    {
        private readonly Formatter _formatter;
        private readonly Writer _writer;
        private readonly IUnpackingTypeResolver _typeResolver;
        private readonly Func<Type, TypeConverter> _typeConverterResolver;

        public PackingKit(Formatter formatter, Writer writer, IUnpackingTypeResolver typeResolver, Func<Type, TypeConverter> typeConverterResolver)
        {
            _formatter = formatter;
            _writer = writer;
            _typeResolver = typeResolver;
            _typeConverterResolver = typeConverterResolver;
        }

        /// <summary>
        /// A new context without services.
        /// </summary>
        public PackingContext CreatePackingContext() => new PackingContext(_formatter, _writer, _typeResolver, _typeConverterResolver);
    }

    /// <summary>
    /// One packing or unpacking: the formatter, writer and type resolver, the type converters (types that convert
    /// to and from a string are packed as that string) and the services pushed for the objects being unpacked
    /// (found through GetService; a field of a pushed service type is not packed and is set to the service
    /// when unpacked).
    /// </summary>
    public class PackingContext : IServiceProvider
    {
        private readonly PackingContext _parent;
        private readonly Type _serviceType;
        private readonly object _service;

        public PackingContext(Formatter formatter, Writer writer, IUnpackingTypeResolver typeResolver, Func<Type, TypeConverter> typeConverterResolver)
        {
            Formatter = formatter;
            Writer = writer;
            TypeResolver = typeResolver;
            TypeConverterResolver = typeConverterResolver ?? TypeDescriptor.GetConverter;
        }

        private PackingContext(PackingContext parent, Type serviceType, object service)
            : this(parent.Formatter, parent.Writer, parent.TypeResolver, parent.TypeConverterResolver)
        {
            _parent = parent;
            _serviceType = serviceType;
            _service = service;
        }

        public Formatter Formatter { get; }
        public Writer Writer { get; }
        public IUnpackingTypeResolver TypeResolver { get; }
        public Func<Type, TypeConverter> TypeConverterResolver { get; }

        /// <summary>
        /// A context that also offers the service (as T); it hides an earlier service of the same type. This
        /// context is not changed.
        /// </summary>
        public PackingContext Push<T>(T service) => new PackingContext(this, typeof(T), service);

        public object GetService(Type serviceType)
        {
            for (var context = this; context?._serviceType != null; context = context._parent)
            {
                if (serviceType.IsAssignableFrom(context._serviceType))
                    return context._service;
            }
            return null;
        }

        /// <summary>
        /// The types of the pushed services, latest first.
        /// </summary>
        public IEnumerable<Type> ServiceTypes
        {
            get
            {
                for (var context = this; context?._serviceType != null; context = context._parent)
                    yield return context._serviceType;
            }
        }

        public ValueTask<string> PackAndWrite(object value) => new ValueTask<string>(Writer.Write(Formatter.Format(value, this)));

        public ValueTask<T> ReadAndUnpack<T>(string text) => new ValueTask<T>((T)Formatter.Unformat(Writer.Read(text), typeof(T), this));

        internal bool IsService(Type fieldType) => ServiceTypes.Any(fieldType.IsAssignableFrom);
    }
}
