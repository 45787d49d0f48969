/*
 * Produces HTML documentation for a project file. It loads the project, attaches the current data
 * type map and evaluates parameters in every module. It then runs the module sequence to get
 * outputs and passes project, connectors and outputs to the HTML generator. Any failure is logged
 * and swallowed, so callers get no error signal.
 */
using Renmerix.CSContracts;
using Renmerix.CSContracts.DataConnectors;
using Renmerix.CSContracts.Documentation;
using Renmerix.CSContracts.FilePaths;
using Renmerix.CSContracts.Logging;
using Renmerix.CSContracts.Resources;
using Renmerix.CSContracts.Reports;
using Renmerix.CSContracts.Util;
using Renmerix.Engine;
using Renmerix.Resources;
using System;

namespace SolraBex.Common.Services
{
    public class ProjectDocumentationService : IProjectDocumentationService
    {
        private readonly IDataTypesMapProvider dataTypesMapProvider;

        public ProjectDocumentationService(IDataTypesMapProvider dataTypesMapProvider)
        {
            this.dataTypesMapProvider = dataTypesMapProvider;
        }

        public void GenerateDocumentation(string projectFileName, DataConnectorCollection dataConnectors)
        {
            try
            {
                var project = new Project();
                project.ReadFile(projectFileName);
                // Set after ReadFile so the map is attached to the loaded project.
                project.DataTypesMap = dataTypesMapProvider.DataTypesMap;

                foreach (Module module in project.Modules)
                {
                    // Parameters are evaluated in each module before the modules run, because
                    // running them needs the evaluated values.
                    Parameters.EvaluateInModule(module);
                }
                
                var outputs = ModelServices.RunSequenceOfModules(project);

                DocumentGenerator.GenerateHtml(project, dataConnectors, outputs, null);
            }
            catch (Exception ex)
            {
                Loggers.App.Error("Document generation failed with error: " + ex.FlattenException()?.Message);
            }
        }
    }
}
