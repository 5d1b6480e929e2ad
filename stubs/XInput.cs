// Stand-in for XInputDotNetPure (the gamepad is a device, not available here): this keeps the motor values src/ sets so a test can read them.
namespace XInputDotNetPure
{
    public enum PlayerIndex { One, Two, Three, Four }

    public static class GamePad
    {
        static readonly float[] left = new float[4];
        static readonly float[] right = new float[4];

        public static void SetVibration(PlayerIndex playerIndex, float leftMotor, float rightMotor)
        {
            left[(int)playerIndex] = leftMotor;
            right[(int)playerIndex] = rightMotor;
        }

        public static float LeftMotor(PlayerIndex playerIndex) => left[(int)playerIndex];
        public static float RightMotor(PlayerIndex playerIndex) => right[(int)playerIndex];
    }
}
