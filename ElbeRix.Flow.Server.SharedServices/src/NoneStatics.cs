/*
 * Builds the serialization packing contexts and treasure stores used by server services. One
 * PackingKit, set up at construction from the Workflow assembly's types with JSON writing and the
 * client runtime's type converters, backs every context. Contexts for a sitting or process also
 * carry a treasurer chosen by CreateTreasurer and the kit itself, while the bare overload carries
 * only the SQLite platform.
 */
namespace ElbeRix.Flow.Server.SharedServices
{
    using System;

    using CacheManager.Core;

    using ElbeRix.Flow.Communication.DC;
    using ElbeRix.Flow.Engine.Model;
    using ElbeRix.Flow.Engine.Runtime;
    using ElbeRix.Flow.Engine.Runtime.Data;
    using ElbeRix.Flow.Server.DataSource.Sources;
    using ElbeRix.Flow.Server.DC;
    using ElbeRix.Flow.Server.SharedServices.Util;
    using ElbeRix.Framework.Json;
    using ElbeRix.Framework.Serialization;
    using ElbeRix.Framework.Serialization.Reflection;
    using ElbeRix.Framework.Storage;

    public class NoneStatics
    {
        private readonly IPersistentStorage _treasureStorage;
        private readonly IProcessSource _processSource;

        public NoneStatics(IPersistentStorage treasureStorage, IProcessSource processSource)
        {
            _treasureStorage = treasureStorage;
            _processSource = processSource;
            PackingKit = new PackingKit(new ReflectionFormatter(typeof(Workflow).Assembly), new JsonDotNetWriter(), ReflectionTypeResolver.Instance, ElbeRix.Flow.Client.Runtime.TypeConverters.FlowClientRuntimeContextTypeConverters.DefaultResolver);
            TypeNameHandler = new JsonDotNetSerializerWithObjectTypeNameHandling();
        }

        public JsonDotNetSerializerWithObjectTypeNameHandling TypeNameHandler { get; }

        public PackingKit PackingKit { get; }

        public PackingContext CreatePackingContext(ServerSitting sitting, Guid? processIdentity)
        {
            // Pushes the treasurer, the SQLite platform and then the kit; the cast makes the
            // generic Push infer ISQLitePlatform rather than the concrete class.
            return PackingKit.CreatePackingContext().Push<ITreasurer>(CreateTreasurer(sitting, processIdentity)).Push((Engine.Runtime.Data.SQLite.Platform.ISQLitePlatform)new Util.ServerSQLitePlatform()).Push<IPackingKit>(PackingKit);
        }

        public PackingContext CreatePackingContext()
        {
            return PackingKit.CreatePackingContext().Push((Engine.Runtime.Data.SQLite.Platform.ISQLitePlatform)new Util.ServerSQLitePlatform());
        }

        public IServerTreasurer CreateTreasurer(ServerSitting sitting, Guid? processIdentity = null)
        {
            // Without a process identity the treasurer is bound to the sitting; with one, the
            // process must exist in the process source, otherwise ProcessNotFoundException is
            // thrown, and the treasurer is bound to that process.
            if (processIdentity == null)
            {
                return new SittingTreasurer(sitting, _treasureStorage);
            }

            ServerProcess process = _processSource.GetOrNull(processIdentity.Value);
            if (process == null)
            {
                throw new ProcessNotFoundException();
            }

            return new ProcessTreasurer(process, _treasureStorage);
        }
    }
}
