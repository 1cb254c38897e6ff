// Stand-in for a gamepad: a .NET startup hook that attaches an SDL virtual game controller once
// the game has started SDL's game controller part, and sets its buttons and axes from lines read
// on standard input: "press A", "release A", "tap Start", "axis LeftY 1", "wait 500".
using System;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Threading;

internal class StartupHook
{
    const string Sdl = "libSDL2-2.0.so.0";
    const uint GameControllerSubsystem = 0x2000;

    [DllImport(Sdl)] static extern uint SDL_WasInit(uint flags);
    [DllImport(Sdl)] static extern int SDL_JoystickAttachVirtual(int type, int axes, int buttons, int hats);
    [DllImport(Sdl)] static extern IntPtr SDL_JoystickOpen(int deviceIndex);
    [DllImport(Sdl)] static extern int SDL_JoystickSetVirtualButton(IntPtr joystick, int button, byte value);
    [DllImport(Sdl)] static extern int SDL_JoystickSetVirtualAxis(IntPtr joystick, int axis, short value);

    // SDL's orders of game controller buttons and axes.
    static readonly string[] Buttons = { "A", "B", "X", "Y", "Back", "Guide", "Start", "LeftStick", "RightStick",
        "LeftShoulder", "RightShoulder", "DPadUp", "DPadDown", "DPadLeft", "DPadRight" };
    static readonly string[] Axes = { "LeftX", "LeftY", "RightX", "RightY", "LeftTrigger", "RightTrigger" };

    // A tap holds its button this long and then leaves it released as long, so that a game
    // drawing a few frames a second reads both.
    const int TapMilliseconds = 400;

    static IntPtr joystick;

    public static void Initialize()
    {
        Thread thread = new Thread(Run);
        thread.IsBackground = true;
        thread.Start();
    }

    static void Run()
    {
        while ((SDL_WasInit(GameControllerSubsystem) & GameControllerSubsystem) == 0)
            Thread.Sleep(50);
        int index = SDL_JoystickAttachVirtual(1, Axes.Length, Buttons.Length, 0);
        joystick = SDL_JoystickOpen(index);
        SetAxis("LeftTrigger", 0);
        SetAxis("RightTrigger", 0);
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length < 2)
                continue;
            switch (words[0])
            {
                case "press": SetButton(words[1], 1); break;
                case "release": SetButton(words[1], 0); break;
                case "tap": SetButton(words[1], 1); Thread.Sleep(TapMilliseconds); SetButton(words[1], 0); Thread.Sleep(TapMilliseconds); break;
                case "axis":
                    if (words.Length > 2)
                        SetAxis(words[1], float.Parse(words[2], CultureInfo.InvariantCulture));
                    break;
                case "wait": Thread.Sleep(int.Parse(words[1], CultureInfo.InvariantCulture)); break;
            }
        }
    }

    static void SetButton(string name, byte value)
    {
        int button = Array.IndexOf(Buttons, name);
        if (button >= 0)
            SDL_JoystickSetVirtualButton(joystick, button, value);
    }

    /// <summary>
    /// Values run from -1 to 1 (triggers 0 to 1), with stick Y positive up as XNA reads it; SDL's
    /// Y axes point down, and its triggers span the whole axis range.
    /// </summary>
    static void SetAxis(string name, float value)
    {
        int axis = Array.IndexOf(Axes, name);
        if (axis < 0)
            return;
        value = Math.Clamp(value, -1f, 1f);
        float raw = axis >= 4 ? -32768 + value * 65535 : (name.EndsWith("Y") ? -value : value) * 32767;
        SDL_JoystickSetVirtualAxis(joystick, axis, (short)Math.Clamp(raw, -32768, 32767));
    }
}
