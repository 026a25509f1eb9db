using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace fwp.screens
{
    /// <summary>
    /// A screen the player acts on, held by a loaded scene. It opens when called (open), queues
    /// itself as an absorb of the TinySelector while open, and turns the pad into menu steps: a
    /// stick pushed past half way gives one horizontal or vertical step, a button pressed then
    /// released gives OnButtonReleased. Input is taken only while interactable: opened, not
    /// switched off, and out of the no-input time. An animator on its object plays the opened and
    /// closed states of generateAnimatedParams. Once closed the screen goes away (unload: its
    /// object is switched off until it opens again).
    /// </summary>
    public class TiniesScreenInteractive : MonoBehaviour, ISelectableAbsorb, ISelectableInput
    {
        enum State
        {
            closed,
            opening,
            opened,
            closing
        }

        /// <summary>
        /// A stick step is taken once the stick is pushed past this.
        /// </summary>
        const float stick_step = 0.5f;

        /// <summary>
        /// The screens alive, in creation order.
        /// </summary>
        internal static readonly List<TiniesScreenInteractive> screens = new List<TiniesScreenInteractive>();

        [SerializeField]
        bool verbose;

        State state = State.closed;
        bool interactable = true;
        float noInputTimer;
        readonly HashSet<InputButtons> pressed = new HashSet<InputButtons>();
        /// <summary>
        /// Where each stick stands now, as the pad last told this screen.
        /// </summary>
        protected readonly Vector2[] joysticks = new Vector2[2];
        ScreenAnimated animated;

        public virtual bool isVerbose => verbose;

        void Awake()
        {
            screens.Add(this);
            animated = new ScreenAnimated(GetComponent<Animator>(), generateAnimatedParams());
            screenCreated();
        }

        void OnDestroy()
        {
            screens.Remove(this);
            if (state != State.closed)
            {
                TinySelector.instance?.unqueueSelection(this);
            }
        }

        void OnValidate()
        {
            validate();
        }

        /// <summary>
        /// Fills what the screen finds around it, from the editor.
        /// </summary>
        protected virtual void validate()
        {
        }

        void Update()
        {
            if (isInteractable())
                updateInteractable();
            if (noInputTimer > 0f)
            {
                noInputTimer -= Time.unscaledDeltaTime;
                if (noInputTimer <= 0f)
                {
                    onNoInputUnlocked();
                }
            }
            if (state == State.opened)
            {
                updateVisible();
            }
        }

        /// <summary>
        /// Called once the screen exists (Awake), before it opens.
        /// </summary>
        protected virtual void screenCreated()
        {
        }

        /// <summary>
        /// Each frame while the screen is opened.
        /// </summary>
        protected virtual void updateVisible()
        {
        }

        protected virtual ScreenAnimated.Parameters generateAnimatedParams()
        {
            return new ScreenAnimated.Parameters();
        }

        /// <summary>
        /// A debug build.
        /// </summary>
        protected bool isDebugContext()
        {
            return TiniesStatics.IsDebug;
        }

        public bool isOpened()
        {
            return state == State.opened;
        }

        //////////////////////////////
        #region opening

        public void open()
        {
            if (state != State.closed)
                return;
            state = State.opening;
            gameObject.SetActive(true);
            StartCoroutine(processOpening());
        }

        IEnumerator processOpening()
        {
            TinySelector.instance?.queueSelection(this);
            reactBeforeOpening();
            yield return execOpening();
            state = State.opened;
            reactAfterOpening();
            TinyScreenWatcher.reactOpened(this);
        }

        protected virtual void reactBeforeOpening()
        {
            log("opening");
        }

        /// <summary>
        /// The opening itself: one frame, then the opened state of the animator.
        /// </summary>
        protected virtual IEnumerator execOpening()
        {
            yield return null;
            yield return animated.open();
        }

        protected virtual void reactAfterOpening()
        {
            log("opened");
        }

        #endregion

        //////////////////////////////
        #region closing

        /// <summary>
        /// Only an opened screen closes.
        /// </summary>
        public void close()
        {
            if (state != State.opened)
                return;
            state = State.closing;
            StartCoroutine(processClosing());
        }

        IEnumerator processClosing()
        {
            reactBeforeClosing();
            yield return execClosing();
            TinySelector.instance?.unqueueSelection(this);
            state = State.closed;
            reactAfterClosing();
            TinyScreenWatcher.reactClosed(this);
            unload();
        }

        protected virtual void reactBeforeClosing()
        {
            log("closing");
        }

        /// <summary>
        /// The closing itself: one frame, then the closed state of the animator.
        /// </summary>
        protected virtual IEnumerator execClosing()
        {
            yield return null;
            yield return animated.close();
        }

        protected virtual void reactAfterClosing()
        {
            log("closed");
        }

        /// <summary>
        /// What a closed screen does: its object is switched off.
        /// </summary>
        protected virtual void unload()
        {
            gameObject.SetActive(false);
        }

        #endregion

        //////////////////////////////
        #region interaction

        public void setInteractable(bool inter)
        {
            interactable = inter;
            if (!inter)
            {
                pressed.Clear();
            }
        }

        protected virtual bool isInteractable()
        {
            return interactable && state == State.opened && noInputTimer <= 0f;
        }

        /// <summary>
        /// No input is taken for this long (unscaled seconds); onNoInputUnlocked follows.
        /// </summary>
        public void SetNoInputTime(float seconds)
        {
            noInputTimer = seconds;
            pressed.Clear();
        }

        protected virtual void onNoInputUnlocked()
        {
            log("no input : unlocked");
        }

        /// <summary>
        /// Each frame while interactable.
        /// </summary>
        protected virtual void updateInteractable()
        {
        }

        /// <summary>
        /// A horizontal step of a stick: -1 left, 1 right.
        /// </summary>
        protected virtual void inputHorizontal(InputJoystickSide joy, int direction)
        {
        }

        /// <summary>
        /// A vertical step of a stick: 1 up, -1 down.
        /// </summary>
        protected virtual void inputVertical(InputJoystickSide joy, int direction)
        {
        }

        /// <summary>
        /// A button released after a press that this screen took. True when used.
        /// </summary>
        protected virtual bool OnButtonReleased(InputButtons type)
        {
            return false;
        }

        /// <summary>
        /// A direction of the cross pressed (status true) or released. True when used.
        /// </summary>
        protected virtual bool inputDPad(InputDPad type, bool status)
        {
            return false;
        }

        #endregion

        //////////////////////////////
        #region selection

        public bool IsSelectable()
        {
            return isActiveAndEnabled;
        }

        public virtual bool isAbsorb()
        {
            return true;
        }

        public void onSelected()
        {
        }

        /// <summary>
        /// Presses held when the screen leaves the queue are forgotten: their release won't count.
        /// </summary>
        public void onUnselected()
        {
            pressed.Clear();
            joysticks[0] = joysticks[1] = Vector2.zero;
        }

        public bool onJoystick(InputJoystickSide side, Vector2 value)
        {
            Vector2Int step = toStep(value);
            Vector2Int last = toStep(joysticks[(int)side]);
            joysticks[(int)side] = value;
            if (!isInteractable())
                return false;

            if (step.x != 0 && step.x != last.x)
                inputHorizontal(side, step.x);
            if (step.y != 0 && step.y != last.y)
                inputVertical(side, step.y);
            return true;
        }

        static Vector2Int toStep(Vector2 value) => new Vector2Int(toStep(value.x), toStep(value.y));

        static int toStep(float axis)
        {
            if (axis >= stick_step)
                return 1;
            if (axis <= -stick_step)
                return -1;
            return 0;
        }

        public bool onButton(InputButtons type, bool status)
        {
            if (status)
            {
                if (!isInteractable())
                    return false;
                pressed.Add(type);
                return true;
            }
            if (!pressed.Remove(type) || !isInteractable())
                return false;
            return OnButtonReleased(type);
        }

        public bool onTrigger(InputTriggers side, float value)
        {
            return false;
        }

        public bool onDPad(InputDPad type, bool status)
        {
            return isInteractable() && inputDPad(type, status);
        }

        #endregion

        protected void log(string msg, Object context = null)
        {
            if (isVerbose)
            {
                Debug.Log("[" + GetType().Name + "] " + msg, context ?? this);
            }
        }

        protected void logw(string msg)
        {
            Debug.LogWarning("[" + GetType().Name + "] " + msg, this);
        }

        public virtual string stringify()
        {
            return GetType().Name + ":" + name + " (" + state + ")"
                + (interactable ? string.Empty : " -interactable")
                + (noInputTimer > 0f ? " no-input:" + noInputTimer.ToString("0.0") : string.Empty);
        }
    }
}
