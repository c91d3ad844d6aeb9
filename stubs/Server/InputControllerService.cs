// Stand-in for an input-controller service of the workplace (the DirectInput devices or the axis
// controllers): there is no device to poll, so it finds the controllers that the stand-in
// configuration lists under its service id (<InputControllers>); a device seen by both services is
// listed under each.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Linq;
using Gardalor.InputControllers;

namespace Server
{
    public class InputControllerService : IInputControllerService
    {
        private readonly List<InputController> _controllers;

        private InputControllerService(List<InputController> controllers)
        {
            _controllers = controllers;
        }

        public IReadOnlyList<InputController> Controllers => _controllers;

        public Task<IEnumerable<IInputController>> FindDevicesAsync(bool runningOnMainMonitor)
        {
            return Task.FromResult<IEnumerable<IInputController>>(_controllers.ToList());
        }

        /// <summary>
        /// One service for each service id the configuration's controllers name.
        /// </summary>
        internal static List<InputControllerService> Read(string configurationFilePath)
        {
            XElement controllers = XDocument.Load(configurationFilePath).Root.Element("InputControllers");
            return (controllers?.Elements("InputController") ?? Enumerable.Empty<XElement>())
                .Select(c => new InputController(c))
                .GroupBy(c => c.ServiceId)
                .Select(g => new InputControllerService(g.ToList()))
                .ToList();
        }
    }
}
