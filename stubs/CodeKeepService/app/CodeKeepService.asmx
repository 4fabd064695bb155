<%@ WebService Class="CodeKeepVS2003Addin.StandIn.CodeKeepServiceStandIn" %>
