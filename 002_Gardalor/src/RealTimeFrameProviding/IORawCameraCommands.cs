/*
 * Defines raw camera commands that set an output port either to one value or to a sequence of
 * pulses, along with the IIOController interface, whose two SetOutput overloads take the same
 * arguments.
 */
namespace Gardalor.RealTimeFrameProviding
{
    /// <summary>
    /// The protected constructor means only subclasses can be created.
    /// </summary>
    public abstract class RawIOCommand : RawCameraCommand
    {
        protected RawIOCommand() {}
    }

    public class RawSetOutputIOCommand : RawIOCommand
    {
        private int portID;
        private int value;

        public int PortID { get { return portID; } set { portID = value; } }
        /// <summary>
        /// Inside the setter, value is the implicit parameter, so this.value is needed to reach the
        /// field.
        /// </summary>
        public int Value { get { return value; } set { this.value = value; } }

        public RawSetOutputIOCommand(int portID, int value) { this.portID = portID; this.value = value; }
    }

    public class RawSetOutputPulsesIOCommand : RawIOCommand
    {
        private int portID;
        private IOPulse[] pulses;

        public int PortID { get { return portID; } set { portID = value; } }
        public IOPulse[] Pulses { get { return pulses; } set { pulses = value; } }

        /// <summary>
        /// Only the array reference is stored, so later changes to the caller's array show through
        /// Pulses.
        /// </summary>
        public RawSetOutputPulsesIOCommand(int portID, IOPulse[] pulses) { this.portID = portID; this.pulses = pulses; }
    }
}
namespace Gardalor
{
	using Gardalor.RealTimeFrameProviding;

	public interface IIOController
	{
		void Initialization();
		IOCapabilities GetCapabilities();

		void SetOutput(int portID, int value);
		void SetOutput(int portID, IOPulse[] pulses);
	}
}
