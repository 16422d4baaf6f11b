// Stand-in for Rewired's ReInput and Player: the players that the host configures (player 0 has
// keyboard and mouse), whose buttons and axes by action name the host's input script sets; a
// button is down or up for the one frame after it changes.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Rewired
{
    public static class ReInput
    {
        public static readonly PlayerHelper players = new PlayerHelper();

        public sealed class PlayerHelper
        {
            private readonly List<Player> all = new List<Player>();

            public IList<Player> Players
            {
                get { return all.AsReadOnly(); }
            }

            // Set by the host: the number of players, made anew.
            public void Configure(int count)
            {
                all.Clear();
                for (int i = 0; i < count; i++)
                {
                    all.Add(new Player(i));
                }
            }

            public Player GetPlayer(int playerId)
            {
                return playerId >= 0 && playerId < all.Count ? all[playerId] : null;
            }

            public IList<Player> GetPlayers(bool includeSystemPlayer)
            {
                // includeSystemPlayer is ignored: there is no System player here, while Rewired
                // adds it to the list when this is true.
                return Players;
            }
        }
    }

    public class Player
    {
        private readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        private readonly HashSet<string> held = new HashSet<string>();
        private readonly Dictionary<string, int> downFrame = new Dictionary<string, int>();
        private readonly Dictionary<string, int> upFrame = new Dictionary<string, int>();

        public Player(int id)
        {
            this.id = id;
            name = "Player" + id;
            controllers = new ControllerHelper();
        }

        public int id { get; }

        public string name { get; }

        public ControllerHelper controllers { get; }

        // Set by the host: a button action held or released; the edge shows in the next frame.
        public void SetButton(string actionName, bool down)
        {
            if (down && held.Add(actionName))
            {
                downFrame[actionName] = Time.frameCount + 1;
            }
            else if (!down && held.Remove(actionName))
            {
                upFrame[actionName] = Time.frameCount + 1;
            }
        }

        // Set by the host: an axis action.
        public void SetAxis(string actionName, float value)
        {
            axes[actionName] = value;
        }

        public bool GetButton(string actionName)
        {
            return held.Contains(actionName);
        }

        public bool GetButtonDown(string actionName)
        {
            return downFrame.TryGetValue(actionName, out int frame) && frame == Time.frameCount;
        }

        public bool GetButtonUp(string actionName)
        {
            return upFrame.TryGetValue(actionName, out int frame) && frame == Time.frameCount;
        }

        public float GetAxis(string actionName)
        {
            return axes.TryGetValue(actionName, out float value) ? value : 0;
        }

        public void SetVibration(int motorIndex, float motorLevel, float duration)
        {
            // Only writes a console line; Rewired drives the motors of the player's joysticks.
            Console.WriteLine("Rewired player " + id + " vibrates: motor " + motorIndex + " at " + motorLevel + " for " + duration + " s");
        }

        public sealed class ControllerHelper
        {
            private readonly List<Controller> joysticks = new List<Controller>();

            public bool hasMouse { get; set; }

            public bool hasKeyboard { get; set; }

            public bool excludeFromControllerAutoAssignment { get; set; }

            public int joystickCount
            {
                // Counts every controller added, of any type, where Rewired's counts only
                // joysticks.
                get { return joysticks.Count; }
            }

            public void AddController(Controller controller, bool removeFromOtherPlayers)
            {
                if (removeFromOtherPlayers)
                {
                    foreach (Player p in ReInput.players.Players)
                    {
                        p.controllers.joysticks.Remove(controller);
                    }
                }
                joysticks.Add(controller);
            }
        }
    }

    public enum ControllerType
    {
        Keyboard = 0,
        Mouse = 1,
        Joystick = 2,
        Custom = 20
    }

    public class Controller
    {
        public int id;
        public ControllerType type;
    }

    public class Joystick : Controller
    {
    }

    public class ControllerStatusChangedEventArgs : EventArgs
    {
        public ControllerType controllerType { get; set; }

        public int controllerId { get; set; }
    }
}

namespace Rewired.Interfaces
{
    public interface IControllerTemplate
    {
    }

    public interface IControllerTemplateAxis
    {
    }
}
