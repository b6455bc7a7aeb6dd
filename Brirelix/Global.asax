<%@ Application Inherits="Brirelix.Global" Language="C#" %>
