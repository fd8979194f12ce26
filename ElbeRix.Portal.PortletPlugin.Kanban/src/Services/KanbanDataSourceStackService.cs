/*
 * Handles POST /plugins/kanban. The request is mapped with AutoMapper to a
 * PaginableDataSourceExecutionDto, given the caller's web session and run by the paginable
 * execution service, and the result is mapped to a ResultViewModel.
 */
using System;
using AutoMapper;
using ElbeRix.Flow.Client.Web.DataAccessLayer.Api;
using ElbeRix.Flow.Client.Web.DataAccessLayer.Interfaces;
using ElbeRix.Flow.Communication.DC.Portal.Models;
using ElbeRix.Portal.PortletPlugin.Kanban.Requests;
using ElbeRix.Portal.Services.Execution;

namespace ElbeRix.Portal.PortletPlugin.Kanban.Services
{
    public class KanbanDataSourceStackService : BaseService
    {
        private readonly IPaginableExecutionService paginableExecutionService;

        public KanbanDataSourceStackService(
            IPaginableExecutionService paginableExecutionService,
            ICacheDataProvider cacheDataProvider) : base(cacheDataProvider)
        {
            this.paginableExecutionService = paginableExecutionService ?? throw new ArgumentNullException(nameof(paginableExecutionService));
        }

        public ResultViewModel Post(KanbanRequest kanbanRequest)
        {
            var dto = Mapper.Map<DTO.DataSource.PaginableDataSourceExecutionDto>(kanbanRequest);
            // Session is assigned after mapping, so whatever the mapping put there is replaced by
            // the server-side WebSession.
            dto.Session = this.WebSession;
            return Mapper.Map<ResultViewModel>(paginableExecutionService.Execute(dto));
        }
    }
}
