// A plain stand-in for the Unity engine, written for this project: the animator, sound, particles,
// lights, renderers, art placeholders and UI components that the game's scripts call.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>A blank placeholder for a piece of art; it has only its name.</summary>
    public class Sprite : Object
    {
        public Sprite(string name) { this.name = name; }
    }

    /// <summary>A blank placeholder for a material; it has only its name.</summary>
    public class Material : Object
    {
        public Material(string name) { this.name = name; }
    }

    public class Texture2D : Object
    {
    }

    /// <summary>A blank placeholder for a sound: its name and its length in seconds.</summary>
    public class AudioClip : Object
    {
        public float length;

        public AudioClip(string name, float length) { this.name = name; this.length = length; }
    }

    public class TextAsset : Object
    {
        public TextAsset(string text) { this.text = text; }

        public string text { get; }
    }

    public class Light : Component
    {
        public float intensity;
    }

    public class Renderer : Component
    {
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
    }

    public class SkinnedMeshRenderer : Renderer
    {
        public Material material;
    }

    public class TrailRenderer : Renderer
    {
        /// <summary>Drops the trail drawn so far; nothing is drawn here.</summary>
        public void Clear() { }
    }

    public class AudioSource : Component
    {
        float playedFor = -1f;

        public AudioClip clip;
        public bool playOnAwake;

        public bool isPlaying => playedFor >= 0f && clip != null && playedFor < clip.length;

        public void Play()
        {
            playedFor = 0f;
            Engine.log.Add($"sound {gameObject.name}: {clip?.name}");
        }

        internal override void EngineAwake()
        {
            if (playOnAwake) Play();
        }

        internal override void EngineStep(float deltaTime)
        {
            if (playedFor >= 0f) playedFor += deltaTime;
        }
    }

    /// <summary>Plays for its duration once it comes alive.</summary>
    public class ParticleSystem : Component
    {
        float playedFor = -1f;

        public float duration = 1f;

        public bool isStopped => playedFor < 0f || playedFor >= duration;

        internal override void EngineAwake() => playedFor = 0f;

        internal override void EngineStep(float deltaTime)
        {
            if (playedFor >= 0f) playedFor += deltaTime;
        }
    }

    /// <summary>
    /// The host's description of an animator controller, as the engine's controller asset gives it:
    /// a default state and the states entered from it.
    /// </summary>
    public class AnimatorController
    {
        public string defaultState = "Idle";
        public List<AnimatorState> states = new List<AnimatorState>();
    }

    public class AnimatorState
    {
        public string name;

        /// <summary>The trigger that enters the state from any other.</summary>
        public string trigger;

        /// <summary>Or a float parameter: the state loops while it is above zero.</summary>
        public string whileAboveZero;

        /// <summary>Seconds until the state goes back to the default one (or loops).</summary>
        public float length = 1f;

        /// <summary>Animation events: methods called on the object's components when the state is entered.</summary>
        public string[] events = new string[0];

        public StateMachineBehaviour[] behaviours = new StateMachineBehaviour[0];
    }

    public struct AnimatorStateInfo
    {
        readonly string state;

        internal AnimatorStateInfo(string state) { this.state = state; }

        public bool IsName(string name) => name == state;
    }

    public class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }

    /// <summary>
    /// Steps once a frame after the scripts' updates: a trigger set in the frame enters its state,
    /// which lasts its length and then goes back to the default state.
    /// </summary>
    public class Animator : Component
    {
        readonly List<string> triggers = new List<string>();
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        AnimatorState current;
        float stateTime;

        public AnimatorController runtimeAnimatorController;

        public void SetTrigger(string name) => triggers.Add(name);
        public void SetFloat(string name, float value) => floats[name] = value;
        public void SetBool(string name, bool value) => bools[name] = value;

        /// <summary>Host side: a bool parameter as last set.</summary>
        public bool GetBool(string name) => bools.TryGetValue(name, out bool v) && v;

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo(current?.name ?? runtimeAnimatorController?.defaultState);

        internal override void EngineStep(float deltaTime)
        {
            AnimatorController controller = runtimeAnimatorController;
            if (controller == null) return;
            AnimatorState idle = new AnimatorState { name = controller.defaultState, length = 0f };
            if (current == null) current = idle;

            bool entered = false;
            foreach (string trigger in triggers.ToArray())
            {
                AnimatorState state = controller.states.Find(s => s.trigger == trigger);
                if (state != null)
                {
                    Enter(state);
                    entered = true;
                }
            }
            triggers.Clear();
            if (entered) return;

            if (current.whileAboveZero != null && Float(current.whileAboveZero) <= 0f)
            {
                Enter(idle);
                return;
            }
            if (current.name == controller.defaultState)
            {
                AnimatorState moving = controller.states.Find(s => s.whileAboveZero != null && Float(s.whileAboveZero) > 0f);
                if (moving != null) Enter(moving);
                return;
            }

            stateTime += deltaTime;
            if (stateTime < current.length) return;
            if (current.whileAboveZero == null)
            {
                Enter(idle);
                return;
            }
            stateTime = 0f;
            SendEvents(current);
        }

        float Float(string name) => floats.TryGetValue(name, out float v) ? v : 0f;

        void Enter(AnimatorState state)
        {
            AnimatorState left = current;
            foreach (StateMachineBehaviour b in left.behaviours)
            {
                Engine.Guard(() => b.OnStateExit(this, new AnimatorStateInfo(left.name), 0), $"{b.GetType().Name}.OnStateExit on {gameObject.name}");
            }
            current = state;
            stateTime = 0f;
            if (state.name == runtimeAnimatorController.defaultState) return;
            Engine.log.Add($"{gameObject.name} animation: {state.name}");
            SendEvents(state);
        }

        void SendEvents(AnimatorState state)
        {
            foreach (string method in state.events)
            {
                foreach (Component c in gameObject.components.ToArray()) Engine.Send(c, method);
            }
        }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) => listeners.Add(call);

        public void Invoke()
        {
            foreach (UnityAction call in listeners.ToArray()) call();
        }
    }
}

namespace UnityEngine.UI
{
    public class Image : MonoBehaviour
    {
        public Sprite sprite;
    }

    public class Button : MonoBehaviour
    {
        public Image image;
        public UnityEngine.Events.UnityEvent onClick = new UnityEngine.Events.UnityEvent();
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.MonoBehaviour
    {
        public string text = "";
    }
}
