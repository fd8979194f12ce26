// Adapts the static AutoMapper API this service calls (Mapper.CreateMap, Mapper.Map) to the served
// AutoMapper 10, which maps through a MapperConfiguration; for the code under ElbeRix.Flow.Storage.Services
// this class is found before AutoMapper.Mapper.
using AutoMapper;
using AutoMapper.Configuration;

namespace ElbeRix.Flow.Storage.Services
{
    public static class Mapper
    {
        private static readonly MapperConfigurationExpression Maps = new MapperConfigurationExpression();
        private static volatile IMapper mapper;

        public static void CreateMap<TSource, TDestination>()
        {
            lock (Maps)
            {
                Maps.CreateMap<TSource, TDestination>();
                mapper = null;
            }
        }

        /// <summary>Maps with the maps created so far.</summary>
        public static TDestination Map<TDestination>(object source)
        {
            var current = mapper;
            if (current == null)
            {
                lock (Maps)
                {
                    current = mapper = mapper ?? new MapperConfiguration(Maps).CreateMapper();
                }
            }

            return current.Map<TDestination>(source);
        }
    }
}
