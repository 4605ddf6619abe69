// Stand-in for the JoystickOffset enum of SharpDX.DirectInput, a Windows joystick device API that
// NuGet does not serve here. Only the members this program names.
namespace SharpDX.DirectInput
{
    public enum JoystickOffset
    {
        Buttons0,
        Buttons3,
        Buttons4,
        Buttons5,
        PointOfViewControllers0
    }
}
