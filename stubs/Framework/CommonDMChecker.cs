// Stand-in of the host: the framework's checks on the data model that generators share. Every
// answer is read from the model, through the data model interfaces where a data object is given
// and through the model objects' values and relations where only an object is given.
namespace torneTec.FlexRayMM.AbstractGenerator.CommonHelpers
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using HostStandIn;
    using torneTec.Bus.Common.BusDataAccessSupporter.Interfaces.FlexRayDataModel;
    using TorneTec.Hbc.Data;

    public static class CommonDMChecker
    {
        /// <summary>
        /// True when some K-matrix channel is named 'B'.
        /// </summary>
        public static bool IsChannelB_Used(IKMatrixData kMatrixData)
        {
            IKMatrixChannel channels = kMatrixData.Entities.Channel;
            return channels.TopNodes.Any(channel => channels.Data.FlexRayChannelName.GetValue(channel) == 'B');
        }

        /// <summary>
        /// True when the K-matrix channels carry more than one distinct name; channels without a
        /// name are not counted.
        /// </summary>
        public static bool MoreThanOneChannelIsUsed(IKMatrixData kMatrixData)
        {
            IKMatrixChannel channels = kMatrixData.Entities.Channel;
            return channels.TopNodes
                           .Select(channel => channels.Data.FlexRayChannelName.GetValue(channel))
                           .Where(name => name.HasValue)
                           .Distinct()
                           .Count() > 1;
        }

        /// <summary>
        /// True when the first project settings node has the value SmartHILHardwareSelected set to
        /// true; false when there is no such node or value.
        /// </summary>
        public static bool SmartHILHardwareSelected(IBusCfgData busCfgData)
        {
            IObjectBase projectSettings = busCfgData.Entities.ProjectSettings.TopNodes.FirstOrDefault();
            if (projectSettings == null)
            {
                return false;
            }
            return PlainValue<bool?>(projectSettings, "SmartHILHardwareSelected") ?? false;
        }

        /// <summary>
        /// True when the HiL port's value IsConnectedWithTask is true.
        /// </summary>
        public static bool IsConnectedWithTask(IObjectBase hilPort)
        {
            return PlainValue<bool?>(hilPort, "IsConnectedWithTask") ?? false;
        }

        /// <summary>
        /// True when the HiL frame's value CommonBufferMode is true.
        /// </summary>
        public static bool GetCommonBufferModeFrom(IObjectBase hilFrame)
        {
            return PlainValue<bool?>(hilFrame, "CommonBufferMode") ?? false;
        }

        /// <summary>
        /// The name ("A" or "B") of the channel of the HiL port's K-matrix port. Throws when the
        /// port has no K-matrix port or that port has no channel; gives "" for a channel without a
        /// name.
        /// </summary>
        public static string GetFlexRayChannelNameOf(IObjectBase hilPort)
        {
            IObjectBase kMatrixPort = Related(hilPort, "IsParentOfKMatrixAbstractPort").First();
            IObjectBase channel = Related(kMatrixPort, "IsChildOfKMatrixChannel").First();
            return ChannelName(channel);
        }

        /// <summary>
        /// The ECUs that send the K-matrix signal instance: the ECUs of the out-ports of its
        /// frames, distinct and in order. With onConnectedChannelOnly, only out-ports on a channel
        /// named channelName count.
        /// </summary>
        public static IEnumerable<IObjectBase> GetSendingEcuOfKmatrixSignalInstance(IObjectBase kMatrixSignalInstance, bool onConnectedChannelOnly, string channelName)
        {
            IEnumerable<IObjectBase> outPorts = Related(kMatrixSignalInstance, "IsChildOfKMatrixFrame")
                .SelectMany(frame => Related(frame, "IsChildOfKMatrixOutPort"));
            if (onConnectedChannelOnly)
            {
                outPorts = outPorts.Where(port => Related(port, "IsChildOfKMatrixChannel")
                                                      .Any(channel => ChannelName(channel) == channelName));
            }
            return outPorts.SelectMany(port => Related(port, "IsChildOfKMatrixECU"))
                           .Distinct()
                           .ToList();
        }

        /// <summary>
        /// The sending ECUs of all instances of the K-matrix signal, distinct and in order.
        /// </summary>
        public static IEnumerable<IObjectBase> GetSendingEcusOfKmatrixSignal(IObjectBase kMatrixSignal, bool onConnectedChannelOnly, string channelName)
        {
            return Related(kMatrixSignal, "IsParentOfKMatrixSignalInstance")
                .SelectMany(instance => GetSendingEcuOfKmatrixSignalInstance(instance, onConnectedChannelOnly, channelName))
                .Distinct()
                .ToList();
        }

        /// <summary>
        /// "_" and the configuration id when the first project settings node is prepared for
        /// multiple busses and has a configuration id; "" otherwise.
        /// </summary>
        public static string GetConfigIdAsVariablePostfix(IBusCfgData busCfgData)
        {
            IBusCfgProjectSettings projectSettings = busCfgData.Entities.ProjectSettings;
            IObjectBase rootNode = projectSettings.TopNodes.FirstOrDefault();
            if (rootNode == null)
            {
                return string.Empty;
            }

            bool preparedForMultipleBusses = projectSettings.Data.PreparedForMultipleBussesOnCN.GetValue(rootNode) ?? false;
            int? configurationId = projectSettings.Data.ConfigurationId.GetValue(rootNode);
            if (preparedForMultipleBusses && configurationId.HasValue)
            {
                return "_" + configurationId.Value;
            }
            return string.Empty;
        }

        /// <summary>
        /// True when the accessor gives a value for the object.
        /// </summary>
        public static bool ParameterIsNotNull<T>(IObjectBase obj, IDataAccessor<T> accessor)
        {
            return accessor.GetValue(obj) != null;
        }

        /// <summary>
        /// True when the K-matrix has at least one transmission mode declaration.
        /// </summary>
        public static bool ComClusterHasTransmissionModes(IKMatrixEntities kMatrixEntities)
        {
            return kMatrixEntities.TransmissionModeDeclaration.TopNodes.Any();
        }

        private static string ChannelName(IObjectBase channel)
        {
            char? name = PlainValue<char?>(channel, "FlexRayChannelName");
            return name.HasValue ? name.Value.ToString() : string.Empty;
        }

        private static T PlainValue<T>(IObjectBase obj, string name)
        {
            return AsModelObject(obj).GetValue<T>(name);
        }

        private static IList<IObjectBase> Related(IObjectBase obj, string relationName)
        {
            return AsModelObject(obj).Related(relationName);
        }

        private static ModelObject AsModelObject(IObjectBase obj)
        {
            if (obj == null)
            {
                throw new ArgumentNullException("obj");
            }

            ModelObject modelObject = obj as ModelObject;
            if (modelObject == null)
            {
                throw new ArgumentException("'" + obj + "' is not an object of the stand-in model.", "obj");
            }
            return modelObject;
        }
    }
}
