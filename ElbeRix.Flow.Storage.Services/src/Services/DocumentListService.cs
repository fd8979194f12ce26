/*
 * Lists documents visible to a set of role paths in three steps meant to run in order: GetNodeIds
 * turns role paths and a start node into visible node ids, then GetTotal counts and GetDocuments
 * pages the documents whose ParentId is among those ids. Both use the same search filter, so
 * totals match pages only while the two filters stay identical.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Flow.Storage.Services.Base.Entities;
using ElbeRix.Flow.Storage.Services.Entities;
using ElbeRix.Flow.Storage.Services.Repositories;
using ElbeRix.Flow.Storage.Services.Requests;

namespace ElbeRix.Flow.Storage.Services.Services
{
    public class DocumentListService : IDocumentListService
    {
        private readonly DocumentStorageUnitOfWork documentStorageUnitOfWork;

        public DocumentListService(DocumentStorageUnitOfWork documentStorageUnitOfWork)
        {
            if (documentStorageUnitOfWork == null)
            {
                throw new ArgumentNullException("documentStorageUnitOfWork");
            }
            
            this.documentStorageUnitOfWork = documentStorageUnitOfWork;
        }

        public IEnumerable<Document> GetDocuments(IList<int> nodeIds, DocumentsRequest documentsRequest)
        {
            var docs = this.documentStorageUnitOfWork.DocumentRepository.Get();

            // Search matches the title or any property value; a null or empty Search keeps every
            // document under the node ids.
            if (!string.IsNullOrEmpty(documentsRequest.Search))
            {
                docs = docs.Where(
                    x => nodeIds.Contains(x.ParentId.Value)
                    && (x.Title.Contains(documentsRequest.Search) || 
                    x.Properties.Any(i => i.PropertyValue.Contains(documentsRequest.Search))));
            }
            else
            {
                docs = docs.Where(x => nodeIds.Contains(x.ParentId.Value));
            }

            // Any other Order value applies no sort.
            if (documentsRequest.Order == "asc")
            {
                docs = docs.OrderBy(x => x.Title);
            }
            else if (documentsRequest.Order == "desc")
            {
                docs = docs.OrderByDescending(x => x.Title);
            }

            // StartIndex 20 with PageSize 10 returns the 21st to 30th matching documents.
            return docs.Skip(documentsRequest.StartIndex).Take(documentsRequest.PageSize);
        }

        /// <summary>
        /// Ignores paging and Order, so it counts the whole result, not one page.
        /// </summary>
        public int GetTotal(IList<int> nodeIds, DocumentsRequest documentsRequest)
        {
            if (!string.IsNullOrEmpty(documentsRequest.Search))
            {
                return this.documentStorageUnitOfWork.DocumentRepository.Get()
                    .Count(x => nodeIds.Contains(x.ParentId.Value)
                               && (x.Title.Contains(documentsRequest.Search) ||
                                x.Properties.Any(i => i.PropertyValue.Contains(documentsRequest.Search))));
            }

            return this.documentStorageUnitOfWork.DocumentRepository.Get().Count(x => nodeIds.Contains(x.ParentId.Value));
        }

        public IEnumerable<int> GetNodeIds(IList<string> rolePaths, DocumentsRequest documentsRequest)
        {
            var validNodes =
                this.documentStorageUnitOfWork.RoleRepository.Get().Where(x => rolePaths.Contains(x.RolePath))
                .Select(x => x.NodeId).Distinct();

            // A positive StartNodeValue wins; otherwise SelectedNodeValue is the start node.
            int nodeId = documentsRequest.StartNodeValue > 0 ? documentsRequest.StartNodeValue : documentsRequest.SelectedNodeValue;
            string nodeHierarchyPath = this.documentStorageUnitOfWork.NodeRepository.GetById(nodeId).HierarchyPath;
            // A start node with no hierarchy path yields no node ids, so no documents match.
            if (string.IsNullOrEmpty(nodeHierarchyPath))
            {
                return new List<int>();
            }

            // With subfolders, each role-visible node whose HierarchyPath begins with the start
            // node's path is kept, the start node included; otherwise only nodes with exactly that
            // path are kept.
            if (documentsRequest.IncludeSubFolders)
            {
                return 
                    this.documentStorageUnitOfWork.NodeRepository.Get()
                    .Where(x => validNodes.Contains(x.Id) && x.HierarchyPath.StartsWith(nodeHierarchyPath)).Select(x => x.Id).ToList();
            }
            
            return 
                this.documentStorageUnitOfWork.NodeRepository.Get()
                .Where(x => validNodes.Contains(x.Id) && x.HierarchyPath == nodeHierarchyPath).Select(x => x.Id).ToList();
        }
    }
}
