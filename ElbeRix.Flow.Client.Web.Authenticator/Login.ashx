<%@ WebHandler Language="C#" Class="ElbeRix.Flow.Client.Web.Authenticator.Login" %>
