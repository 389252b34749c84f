<%@ Page Language="C#" AutoEventWireup="true" CodeFile="PutInfo.aspx.cs" Inherits="_PutInfo" %>
