<%@ Application Codebehind="Global.asax.cs" Inherits="ElbeRix.Flow.Server.Global" Language="C#" %>
