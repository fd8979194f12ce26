<%@ Application Inherits="ElbeRix.Flow.Client.Web.Authenticator.Global" Language="C#" %>
