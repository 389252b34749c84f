<%@ Page Language="C#" AutoEventWireup="true" CodeFile="PostInfo.aspx.cs" Inherits="_PostInfo" %>
