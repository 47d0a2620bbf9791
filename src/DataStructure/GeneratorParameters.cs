/*
 * Computes, once, the project-wide settings the trc generator needs from the bus configuration,
 * the K-matrix and the generator settings, and keeps them in readonly fields behind getters. The
 * entity sets are assigned first because every private helper reads them. Each helper takes the
 * first top node of its entity as the root node, and First() throws InvalidOperationException when
 * that entity has no top nodes. The object also carries an en-US format provider and a
 * BDASAccessors built from the same two models.
 */
using System;
using System.Globalization;
using System.Linq;
using torneTec.Bus.Common.BusDataAccessSupporter.Interfaces.FlexRayDataModel;
using torneTec.FlexRayMM.AbstractGenerator.CommonHelpers;
using torneTec.FlexRayMM.FlexRayDataModel.Interfaces;
using TorneTec.Hbc.Data;

namespace torneTec.FlexRayMM.TrcFileGenerator.Internal.DataStructure
{
    internal class GeneratorParameters
    {
        private readonly TrcFileGeneratorSettings generatorSettings;
        private readonly bool dataTypeConversionInCom;
        private readonly bool isPDUBasedFibexFile;
        private readonly bool isXCPMasterECUConfigured;
        private readonly string xcpMasterNodeId;
        private readonly string configId;
        private readonly bool isMultChProject;
        private readonly string configIdAsVariablePostfix;

        public GeneratorParameters(IBusCfgData busCfgData, IKMatrixData kMatrixData, TrcFileGeneratorSettings generatorSettings)
        {
            // Must precede the helper calls below, which read BusCfgEntities.
            BusCfgEntities = busCfgData.Entities;
            KMatrixEntities = kMatrixData.Entities;
            this.generatorSettings = generatorSettings;
            this.isPDUBasedFibexFile = Helper.IsPDUBasedFile(kMatrixData);
            this.isXCPMasterECUConfigured = this.IsXcpMasterEcuDefined();
            // GetXcpMasterNodeId runs the XCP master check again itself instead of reading
            // isXCPMasterECUConfigured.
            this.xcpMasterNodeId = this.GetXcpMasterNodeId();
            this.dataTypeConversionInCom = this.IsDataTypeConversionInComLayer();
            this.configId = this.GetConfigurationId();
            this.isMultChProject = CommonDMChecker.MoreThanOneChannelIsUsed(kMatrixData);
            this.configIdAsVariablePostfix = CommonDMChecker.GetConfigIdAsVariablePostfix(busCfgData);
            // A fixed culture, so formatting done through FormatProvider does not depend on the
            // machine's culture.
            this.FormatProvider = CultureInfo.GetCultureInfo("en-US");
            this.BdasAccessors = new BDASAccessors(busCfgData, kMatrixData);
        }

        internal TrcFileGeneratorSettings GeneratorSettings
        {
            get
            {
                return this.generatorSettings;
            }
        }

        internal bool DataTypeConversionInCom
        {
            get
            {
                return this.dataTypeConversionInCom;
            }
        }

        internal bool IsPDUBasedFibexFile
        {
            get
            {
                return this.isPDUBasedFibexFile;
            }
        }

        internal bool IsXcpMasterECUConfigured
        {
            get
            {
                return this.isXCPMasterECUConfigured;
            }
        }

        internal string XcpMasterNodeId
        {
            get
            {
                return this.xcpMasterNodeId;
            }
        }

        internal string ConfigId
        {
            get
            {
                return this.configId;
            }
        }

        internal bool IsMultChProject
        {
            get
            {
                return this.isMultChProject;
            }
        }

        internal string ConfigIdAsVariablePostfix
        {
            get
            {
                return this.configIdAsVariablePostfix;
            }
        }

        /// <summary>
        /// True only when GetConfigurationId returned a value, which requires both the
        /// multiple-busses flag and a configuration id on the root node.
        /// </summary>
        internal bool ConfiguredForMultipleBusses
        {
            get { return this.ConfigId != null; }
        }

        internal IFormatProvider FormatProvider { get; private set; }

        internal BDASAccessors BdasAccessors { get; private set; }

        internal IBusCfgEntities BusCfgEntities { get; private set; }

        internal IKMatrixEntities KMatrixEntities { get; private set; }

        /// <summary>
        /// Returns the configuration id as text only when the project-settings root node is
        /// prepared for multiple busses on CN and has a configuration id; every other case yields
        /// null.
        /// </summary>
        private string GetConfigurationId()
        {
            IBusCfgProjectSettings busCfgProjectSettings = this.BusCfgEntities.ProjectSettings;
            IObjectBase busCfgRootNode = busCfgProjectSettings.TopNodes.First();
            bool isPreparedForMultipleBusses = busCfgProjectSettings.Data.PreparedForMultipleBussesOnCN.GetValue(busCfgRootNode).Value;

            if (isPreparedForMultipleBusses)
            {
                var configId = busCfgProjectSettings.Data.ConfigurationId.GetValue(busCfgRootNode);

                if (configId != null)
                {
                    return configId.Value.ToString();
                }
            }

            //in every other case return null
            return null;
        }

        /// <summary>
        /// True when the cluster root node has an XCPMasterNodeId parameter that
        /// CommonDMChecker.ParameterIsNotNull accepts.
        /// </summary>
        private bool IsXcpMasterEcuDefined()
        {
            IBusCfgCluster busCfgClusterEntity = this.BusCfgEntities.Cluster;
            IObjectBase busCfgRootNode = busCfgClusterEntity.TopNodes.First();
            return CommonDMChecker.ParameterIsNotNull(busCfgRootNode, busCfgClusterEntity.Data.XCPMasterNodeId);
        }

        /// <summary>
        /// Gives the XCP master node id, or string.Empty when no master is defined, so
        /// XcpMasterNodeId is not null in that case.
        /// </summary>
        private string GetXcpMasterNodeId()
        {
            if (this.IsXcpMasterEcuDefined())
            {
                IBusCfgCluster busCfgClusterEntity = this.BusCfgEntities.Cluster;
                IObjectBase busCfgRootNode = busCfgClusterEntity.TopNodes.First();
                return busCfgClusterEntity.Data.XCPMasterNodeId.GetValue(busCfgRootNode);
            }

            return string.Empty;
        }

        /// <summary>
        /// True only when the physical data type conversion layer on the project-settings root node
        /// is Com; any other layer gives false.
        /// </summary>
        private bool IsDataTypeConversionInComLayer()
        {
            IBusCfgProjectSettings busCfgProjectSettings = this.BusCfgEntities.ProjectSettings;
            IObjectBase busCfgRootNode = busCfgProjectSettings.TopNodes.First();
            EPhysicalDataTypeConversionLayer physicalDataTypeConversionLayer = busCfgProjectSettings.Data.PhysicalDataTypeConversionLayer.GetValue(busCfgRootNode).Value;
            return physicalDataTypeConversionLayer.Equals(EPhysicalDataTypeConversionLayer.Com);
        }
    }
}
