/*
 * Stores document records through the unit of work and their content through a file provider,
 * keyed by document id under a folder built from DocumentStorageFilesPath and the parent node's
 * HierarchyPath. Writes change the database and the files in separate steps, so the order of
 * Flush, file calls and Commit decides what survives a failure midway. ChangeNodeForDocument
 * reuses DeleteDocument and AddDocument, relying on DeleteDocument's changingNode flag to leave
 * the commit to AddDocument.
 */
using System;
using System.Collections.Generic;
using System.IO;
using ElbeRix.Flow.Storage.Services.Base.Entities;
using ElbeRix.Flow.Storage.Services.Misc;
using ElbeRix.Flow.Storage.Services.Models;
using ElbeRix.Flow.Storage.Services.Repositories;
using ElbeRix.Flow.Storage.Services.Requests;
using ElbeRix.Framework.FileProvider;
using NServiceKit.ServiceHost;

namespace ElbeRix.Flow.Storage.Services.Services
{
    /// <summary>
    /// In UpdateDocument a null member means leave that part unchanged; Id is parsed with
    /// Guid.Parse, which throws FormatException on text that is not a GUID.
    /// </summary>
    [Route("/updatedocument", "PUT")]
    public class DocumentUpdateRequest
    {
        public string Id { get; set; }

        public string Title { get; set; }

        public byte[] Content { get; set; }

        public int? ParentId { get; set; }

        public List<DocumentPropertyRequest> Properties { get; set; }
    }

    public class DocumentService : IDocumentService
    {
        private readonly DocumentStorageUnitOfWork documentStorageUnitOfWork;
        private readonly IFileProvider fileProvider;

        public DocumentService(DocumentStorageUnitOfWork documentStorageUnitOfWork, IFileProvider fileProvider)
        {
            if (documentStorageUnitOfWork == null)
            {
                throw new ArgumentNullException("documentStorageUnitOfWork");
            }
            
            if (fileProvider == null)
            {
                throw new ArgumentNullException("fileProvider");
            }
            
            this.documentStorageUnitOfWork = documentStorageUnitOfWork;
            this.fileProvider = fileProvider;
        }

        /// <summary>
        /// Content is read from the file provider at the document's hierarchy folder, not from the
        /// database.
        /// </summary>
        public DocumentResponse GetDocument(Guid id)
        {
            var doc = this.documentStorageUnitOfWork.DocumentRepository.GetById(id);
            return new DocumentResponse()
                       {
                           Id = doc.Id.ToString(),
                           Title = doc.Title,
                           Content = this.fileProvider.Get(id, Path.Combine(Paths.DocumentStorageFilesPath, doc.HierarchyPath))
                       };
        }

        /// <summary>
        /// Returns only Id and Title for each document of the node; Content is left unset, so no
        /// file is read.
        /// </summary>
        public IEnumerable<DocumentResponse> GetDocumentsFromNode(int id)
        {
            var parent = this.documentStorageUnitOfWork.NodeRepository.GetById(id);
            var list = new List<DocumentResponse>();

            foreach (var doc in parent.Documents)
            {
                DocumentResponse item = new DocumentResponse
                {
                    Id = doc.Id.ToString(),
                    Title = doc.Title,  
                };

                list.Add(item);
            }

            return list;
        }

        /// <summary>
        /// With ParentId, the document takes the parent's HierarchyPath and is added through the
        /// parent's Documents collection; without it, it goes straight to the repository and its
        /// file is saved under the root DocumentStorageFilesPath.
        /// </summary>
        public void AddDocument(DocumentAddRequest docRequest)
        {
            if (docRequest.ParentId != null)
            {
                Entities.Node parent = this.documentStorageUnitOfWork.NodeRepository.GetById(docRequest.ParentId.Value);
                var document = new Document 
                               {
                                   HierarchyPath = parent.HierarchyPath,
                                   Title = docRequest.Title,
                                   Properties = new List<DocumentProperty>()
                               };

                if (docRequest.Properties != null)
                {
                    foreach (DocumentPropertyRequest prop in docRequest.Properties)
                    {
                        document.Properties.Add(new DocumentProperty()
                                                {
                                                    PropertyKey = prop.Name,
                                                    PropertyValue = prop.Value
                                                });
                    }
                }

                parent.Documents.Add(document);
                // Flush runs before the file save, whose key is document.Id read after the flush;
                // Commit at the end runs only if the save does not throw.
                this.documentStorageUnitOfWork.Flush();
                this.fileProvider.Save(document.Id, docRequest.Content, Path.Combine(Paths.DocumentStorageFilesPath, document.HierarchyPath));
            }
            else
            {
                var document = new Document
                           {
                               Title = docRequest.Title,
                               Properties = new List<DocumentProperty>()
                           };

                if (docRequest.Properties != null)
                {
                    foreach (DocumentPropertyRequest prop in docRequest.Properties)
                    {
                        document.Properties.Add(new DocumentProperty()
                        {
                            PropertyKey = prop.Name,
                            PropertyValue = prop.Value
                        });
                    }
                }

                this.documentStorageUnitOfWork.DocumentRepository.Add(document);
                this.documentStorageUnitOfWork.Flush();
                this.fileProvider.Save(document.Id, docRequest.Content, Path.Combine(Paths.DocumentStorageFilesPath));
            }

            this.documentStorageUnitOfWork.Commit();

        }

        /// <summary>
        /// Applies a partial update: a null Title, Content or Properties leaves that part as it is,
        /// while a non-null Properties list replaces the whole set, so an empty list removes every
        /// property.
        /// </summary>
        public void UpdateDocument(DocumentUpdateRequest document)
        {
            var editDoc = this.documentStorageUnitOfWork.DocumentRepository.GetById(System.Guid.Parse(document.Id));

            if (document.Properties != null)
            {
                editDoc.Properties.Clear();
                foreach (DocumentPropertyRequest prop in document.Properties)
                {
                    editDoc.Properties.Add(new DocumentProperty()
                    {
                        PropertyKey = prop.Name,
                        PropertyValue = prop.Value
                    });
                }
            }

            if (document.Title != null)
            {
                editDoc.Title = document.Title;
            }

            if (document.Content != null)
            {
                // New content replaces the file in place: the old file is deleted, then the new
                // one saved under the same id and folder.
                this.fileProvider.DeleteFile(editDoc.Id, Path.Combine(Paths.DocumentStorageFilesPath, editDoc.HierarchyPath));
                this.fileProvider.Save(editDoc.Id, document.Content, Path.Combine(Paths.DocumentStorageFilesPath, editDoc.HierarchyPath));
            }

            this.documentStorageUnitOfWork.Commit();
        }

        /// <summary>
        /// The node is deleted and committed before its folder is removed, using the HierarchyPath
        /// still held by the loaded entity; if the commit throws, the folder is kept.
        /// </summary>
        public void DeleteNode(int id)
        {
            var node = this.documentStorageUnitOfWork.NodeRepository.GetById(id);
            this.documentStorageUnitOfWork.NodeRepository.Delete(node);
            this.documentStorageUnitOfWork.Commit();
            this.fileProvider.DeleteFolder(Path.Combine(Paths.DocumentStorageFilesPath, node.HierarchyPath));
        }

        /// <summary>
        /// changingNode true skips Commit so a following AddDocument commits the removal and the
        /// new document together; the file is deleted in either case, before any commit when
        /// changingNode is true.
        /// </summary>
        public void DeleteDocument(Guid id, bool changingNode = false)
        {
            var doc = this.documentStorageUnitOfWork.DocumentRepository.GetById(id);
            this.documentStorageUnitOfWork.DocumentRepository.Delete(doc);
            this.documentStorageUnitOfWork.Flush();

            if (!changingNode)
            {
                this.documentStorageUnitOfWork.Commit();
            }

            this.fileProvider.DeleteFile(doc.Id, Path.Combine(Paths.DocumentStorageFilesPath, doc.HierarchyPath));
        }

        /// <summary>
        /// Moves a document by recreating it: title, properties and content are copied first,
        /// because DeleteDocument removes the file, then AddDocument builds a new Document under
        /// NodeId and commits both steps.
        /// </summary>
        public void ChangeNodeForDocument(Requests.DocumentChangeNodeRequest doc)
        {
            var document = this.documentStorageUnitOfWork.DocumentRepository.GetById(System.Guid.Parse(doc.DocumentId));

            var properties = new List<DocumentPropertyRequest>();
            foreach (var documentProperty in document.Properties)
            {
                properties.Add(new DocumentPropertyRequest
                                   {
                                       Name = documentProperty.PropertyKey,
                                       Value = documentProperty.PropertyValue
                                   });
            }

            var content = this.fileProvider.Get(document.Id, Path.Combine(Paths.DocumentStorageFilesPath, document.HierarchyPath));

            this.DeleteDocument(document.Id, true);
            // A null NodeId sends the document to the root folder path with no parent node.
            this.AddDocument(new DocumentAddRequest
                                 {
                                     ParentId = doc.NodeId,
                                     Properties = properties,
                                     Title = document.Title,
                                     Content = content
                                 });
        }
    }
}
