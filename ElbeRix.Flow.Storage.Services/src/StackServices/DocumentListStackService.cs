/*
 * Answers a document list request with one page of documents and the total count across all pages,
 * calling the document list service's three steps in their needed order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AutoMapper;
using ElbeRix.Flow.Storage.Services.Base.Entities;
using ElbeRix.Flow.Storage.Services.Models;
using ElbeRix.Flow.Storage.Services.Requests;
using NServiceKit.ServiceInterface;

namespace ElbeRix.Flow.Storage.Services.StackServices
{
    public class DocumentListStackService : Service
    {
        private readonly Services.IDocumentListService documentListService;

        public DocumentListStackService(Services.IDocumentListService documentListService)
        {
            if (documentListService == null)
            {
                throw new ArgumentNullException("documentListService");
            }
            
            this.documentListService = documentListService;
        }

        public DocumentsResponse Post(DocumentsRequest documentsRequest)
        {
            DocumentsResponse response = new DocumentsResponse();
            // Node ids are resolved once from the request's RolePaths and reused for both the
            // count and the page, so both cover the same nodes.
            var nodeIds = this.documentListService.GetNodeIds(documentsRequest.RolePaths, documentsRequest).ToList();
            response.Total = this.documentListService.GetTotal(nodeIds, documentsRequest);
            List<Document> docs = this.documentListService.GetDocuments(nodeIds, documentsRequest).ToList();
            // Each Document entity is converted with AutoMapper's static Mapper.
            response.Documents = docs.Select(Mapper.Map<DocumentResponse>).ToList();
            return response;
        }
    }
}
