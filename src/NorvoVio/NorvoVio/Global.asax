<%@ Application Codebehind="Global.asax.cs" Inherits="NorvoVio.MvcApplication" Language="C#" %>
