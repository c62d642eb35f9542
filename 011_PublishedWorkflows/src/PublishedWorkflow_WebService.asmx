<%@ WebService Class="PublishedWorkflows.PublishedWorkflow_WebService" %>
