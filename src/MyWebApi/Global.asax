<%@ Application Inherits="MyWebApi.WebApiApplication" Language="C#" %>
