/*
 * Maps document HTTP requests to the document service: NServiceKit picks the method by request DTO
 * type and verb, so two Delete and two Put methods coexist, each with its own request type.
 */
using System;
using System.Collections.Generic;
using AutoMapper;
using ElbeRix.Flow.Storage.Services.Models;
using ElbeRix.Flow.Storage.Services.Requests;
using ElbeRix.Flow.Storage.Services.Services;
using NServiceKit.ServiceInterface;

namespace ElbeRix.Flow.Storage.Services.StackServices
{
    public class DocumentStackService : Service
    {
        private readonly IDocumentService documentService;

        public DocumentStackService(IDocumentService documentService)
        {
            if (documentService == null)
            {
                throw new ArgumentNullException("documentService");
            }
            
            this.documentService = documentService;
        }

        public DocumentResponse Get(DocumentRequest docRequest)
        {
            // Guid.Parse throws FormatException when Id is not a GUID, before the service is
            // called.
            var doc = this.documentService.GetDocument(System.Guid.Parse(docRequest.Id));

            return doc;
        }

        public void Delete(DocumentDeleteRequest docRequest)
        {
            this.documentService.DeleteDocument(System.Guid.Parse(docRequest.Id));
        }

        /// <summary>
        /// Deletes a whole node and its folder, not a single document.
        /// </summary>
        public void Delete(NodeDeleteRequest docRequest)
        {
            this.documentService.DeleteNode(docRequest.Id);
        }

        public void Put(DocumentUpdateRequest docRequest)
        {
            this.documentService.UpdateDocument(docRequest);
        }

        public IEnumerable<DocumentResponse> Get(DocumentsFromNodeRequest docRequest)
        {
            return this.documentService.GetDocumentsFromNode(docRequest.Id);
        }
        
        public void Post(DocumentAddRequest docRequest)
        {
            this.documentService.AddDocument(docRequest);
        }

        /// <summary>
        /// Moving a document deletes and re-adds it in the service rather than updating its parent.
        /// </summary>
        public void Put(DocumentChangeNodeRequest changeRequest)
        {
            this.documentService.ChangeNodeForDocument(changeRequest);
        }
    }
}
