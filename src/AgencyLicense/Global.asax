<%@ Application Codebehind="Global.asax.cs" Inherits="AgencyLicense.MvcApplication" Language="C#" %>
