<%@ Application Inherits="ElbeRix.Portal.Host.Global" Language="C#" %>
