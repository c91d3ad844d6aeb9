using Gardalor.GUI;
using Xunit;

namespace Gardalor.Tests
{
    public class PtzStateTests
    {
        [Fact]
        public void StateIsActiveWhileAnyKeyboardOrControllerActionIs()
        {
            var state = new PtzState { _isKeyboardPtzZoom = true, _isInputControllerPtzFocus = true };

            Assert.True(state.IsKeyboardPtzActive);
            Assert.True(state.IsInputControllerPtzActive);
            state.ResetPtzState();
            Assert.False(state.IsKeyboardPtzActive);
            Assert.False(state.IsInputControllerPtzActive);
        }
    }
}
