using System;
using Autofac;
using AutoMapper;
using ElbeRix.Flow.Communication.DC.Portal.Models;
using ElbeRix.Portal.DTO.DataSource;

namespace ElbeRix.Portal.PortletPlugin
{
    /// <summary>The entry of a portlet plug-in assembly: the portal calls it once to add the plug-in's services.</summary>
    public interface IPortletPlugin
    {
        void Register(ContainerBuilder builder);
    }

    /// <summary>
    /// The portal's object maps, for the plug-ins' static Mapper.Map calls (the served AutoMapper 10 maps through
    /// an instance); code under ElbeRix.Portal.PortletPlugin finds this class before AutoMapper.Mapper.
    /// A request derived from a data source DTO maps by its base type; rows map as dictionaries.
    /// </summary>
    public static class Mapper
    {
        private static readonly Lazy<IMapper> Instance = new Lazy<IMapper>(() => new MapperConfiguration(cfg =>
        {
            cfg.CreateMap<PaginableDataSourceExecutionDto, PaginableDataSourceExecutionDto>().ForMember(d => d.Session, o => o.Ignore());
            cfg.CreateMap<PaginableDataSourceExecutionResultDto, ResultViewModel>()
                .ForMember(d => d.Headers, o => o.Ignore())
                .ForMember(d => d.Groups, o => o.Ignore());
        }).CreateMapper());

        public static TDestination Map<TDestination>(object source) => Instance.Value.Map<TDestination>(source);
    }
}

namespace ElbeRix.Portal.PortletPlugin.Models.Mappers
{
    /// <summary>An entry of a "flowConfigurations" portlet property; CustomFlow is the workflow it starts, if any.</summary>
    public class FlowConfiguration
    {
        public Interfaces.Workflow CustomFlow { get; set; }
    }

    /// <summary>An entry of a "CardList" portlet property: a portlet linked to a card navigator.</summary>
    public class AssociatedPortlet
    {
        public int PortletId { get; set; }
    }
}
