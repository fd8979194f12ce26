/*
 * Contract for listing documents by role. GetNodeIds turns role paths into node ids, which
 * GetDocuments and GetTotal take with the same request once converted from IEnumerable to IList.
 */
using System;
using System.Collections.Generic;
using ElbeRix.Flow.Storage.Services.Base.Entities;
using ElbeRix.Flow.Storage.Services.Requests;

namespace ElbeRix.Flow.Storage.Services.Services
{
    public interface IDocumentListService
    {
        IEnumerable<Int32> GetNodeIds(
            IList<String> rolePaths,
            DocumentsRequest documentsRequest);

        IEnumerable<Document> GetDocuments(
            IList<Int32> nodeIds,
            DocumentsRequest documentsRequest);

        Int32 GetTotal(
            IList<Int32> nodeIds,
            DocumentsRequest documentsRequest);
    }
}
