<%@ Application Inherits="ElbeRix.Flow.Storage.Services.Global" Language="C#" %>
