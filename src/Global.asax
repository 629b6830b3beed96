<%@ Application Codebehind="Global.asax.cs" Inherits="Api.Authorization_Net.WebApiApplication" Language="C#" %>
