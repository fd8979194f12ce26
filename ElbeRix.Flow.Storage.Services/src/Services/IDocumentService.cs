/*
 * Contract for document and node operations: reading, adding, updating and deleting documents by
 * Guid, moving a document to another node, and deleting a node by its Int32 id.
 */
using System;
using System.Collections.Generic;
using ElbeRix.Flow.Storage.Services.Base.Entities;
using ElbeRix.Flow.Storage.Services.Entities;
using ElbeRix.Flow.Storage.Services.Models;
using ElbeRix.Flow.Storage.Services.Requests;

namespace ElbeRix.Flow.Storage.Services.Services
{
    public interface IDocumentService
    {
        DocumentResponse GetDocument(Guid id);
        void DeleteDocument(Guid id, Boolean changingNode = false);
        /// <summary>
        /// Takes an Int32 node id, not a document Guid.
        /// </summary>
        IEnumerable<DocumentResponse> GetDocumentsFromNode(int id);
        void AddDocument(DocumentAddRequest docRequest);
        void ChangeNodeForDocument(DocumentChangeNodeRequest doc);
        void DeleteNode(Int32 id);
        void UpdateDocument(DocumentUpdateRequest document);
    }
}
