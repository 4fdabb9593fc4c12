// Stand-in for the Unity engine's Input, driven by the host (the example or a test) between frames.
// Host API (public static):
//   HostPress(Vector3 screenPos)  press the pointer: mouse button 0 and touch fingerId 0
//   HostMove(Vector3 screenPos)   move the pointer (and the touch while pressed)
//   HostRelease()                 lift the pointer
//   HostKey(KeyCode k)            the key is down in the next frame and up in the frame after
//   HostReset()                   forget every press, touch and key (between tests)
// The engine calls the internal EndFrame() at the end of each frame. A press is Down (touch phase
// Began) in the first frame after HostPress, held after that (Moved or Stationary), and Up (Ended)
// in the first frame after HostRelease. A press and a release given before any frame has seen the
// press are kept in order: the release waits for the next frame, so a tap takes two frames.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        private enum EventKind
        {
            Press,
            Move,
            Release,
            Key
        }

        private struct HostEvent
        {
            public EventKind Kind;
            public Vector3 Position;
            public KeyCode Key;
        }

        private static readonly Queue<HostEvent> waiting = new Queue<HostEvent>();
        private static readonly Queue<HostEvent> waitingKeys = new Queue<HostEvent>();
        private static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> keysUp = new HashSet<KeyCode>();

        private static Vector3 pointer;
        private static bool held;
        private static bool down;
        private static bool up;
        private static bool touching;
        private static Touch touch;

        public static void HostPress(Vector3 screenPos) => Post(new HostEvent { Kind = EventKind.Press, Position = screenPos });
        public static void HostMove(Vector3 screenPos) => Post(new HostEvent { Kind = EventKind.Move, Position = screenPos });
        public static void HostRelease() => Post(new HostEvent { Kind = EventKind.Release });
        public static void HostKey(KeyCode k) => Post(new HostEvent { Kind = EventKind.Key, Key = k });

        public static void HostReset()
        {
            waiting.Clear();
            waitingKeys.Clear();
            keysDown.Clear();
            keysUp.Clear();
            held = false;
            down = false;
            up = false;
            touching = false;
            touch = new Touch();
        }

        // An event that would clash with a change the coming frame has not seen yet waits its turn
        // (pointer and keys keep separate queues).
        private static void Post(HostEvent e)
        {
            Queue<HostEvent> queue = e.Kind == EventKind.Key ? waitingKeys : waiting;
            if (queue.Count > 0 || !Apply(e))
            {
                queue.Enqueue(e);
            }
        }

        // Applies one event, or refuses (false) one that would hide a change no frame has seen yet.
        private static bool Apply(HostEvent e)
        {
            switch (e.Kind)
            {
                case EventKind.Press:
                    if (held)
                    {
                        return Apply(new HostEvent { Kind = EventKind.Move, Position = e.Position });
                    }
                    if (up)
                    {
                        return false;
                    }
                    held = true;
                    down = true;
                    pointer = e.Position;
                    touching = true;
                    touch = new Touch { fingerId = 0, position = e.Position, deltaPosition = Vector2.zero, phase = TouchPhase.Began, tapCount = 1 };
                    return true;
                case EventKind.Move:
                    if (touching && touch.phase != TouchPhase.Ended)
                    {
                        Vector2 p = e.Position;
                        touch.deltaPosition += p - touch.position;
                        touch.position = p;
                        if (touch.phase != TouchPhase.Began && touch.deltaPosition != Vector2.zero)
                        {
                            touch.phase = TouchPhase.Moved;
                        }
                    }
                    pointer = e.Position;
                    return true;
                case EventKind.Release:
                    if (!held)
                    {
                        return true;
                    }
                    if (down)
                    {
                        return false;
                    }
                    held = false;
                    up = true;
                    touch.phase = TouchPhase.Ended;
                    return true;
                default:
                    if (keysUp.Contains(e.Key))
                    {
                        return false;
                    }
                    keysDown.Add(e.Key);
                    return true;
            }
        }

        // Called by the engine's frame loop after LateUpdate and end-of-frame coroutines.
        internal static void EndFrame()
        {
            down = false;
            up = false;
            if (touching)
            {
                if (touch.phase == TouchPhase.Ended)
                {
                    touching = false;
                }
                else
                {
                    touch.phase = TouchPhase.Stationary;
                }
                touch.deltaPosition = Vector2.zero;
            }
            keysUp.Clear();
            keysUp.UnionWith(keysDown);
            keysDown.Clear();
            while (waiting.Count > 0 && Apply(waiting.Peek()))
            {
                waiting.Dequeue();
            }
            while (waitingKeys.Count > 0 && Apply(waitingKeys.Peek()))
            {
                waitingKeys.Dequeue();
            }
        }

        public static Vector3 mousePosition => new Vector3(pointer.x, pointer.y, 0f);

        public static bool GetMouseButtonDown(int button) => button == 0 && down;
        public static bool GetMouseButton(int button) => button == 0 && held;
        public static bool GetMouseButtonUp(int button) => button == 0 && up;

        public static int touchCount => touching ? 1 : 0;

        public static Touch[] touches => touching ? new[] { touch } : new Touch[0];

        public static Touch GetTouch(int index)
        {
            if (!touching || index != 0)
            {
                throw new ArgumentException("Index out of bounds.");
            }
            return touch;
        }

        public static bool GetKeyDown(KeyCode key) => key == KeyCode.Mouse0 ? down : keysDown.Contains(key);
        public static bool GetKey(KeyCode key) => key == KeyCode.Mouse0 ? held : keysDown.Contains(key);
        public static bool GetKeyUp(KeyCode key) => key == KeyCode.Mouse0 ? up : keysUp.Contains(key);
    }
}
