/*
 * Base for on-screen UI elements that fade and slide in and out. Each Update moves a 0-to-1
 * transition position up over TransitionOnTime, or back down over TransitionOffTime once IsExiting
 * is set. Refresh then turns that position into faded colours and a slide offset that is added to
 * Position. Container holds child components and copies its position and fade durations into them.
 * Each frame it forces its own transition position and exit flag onto them before updating them,
 * and it draws them in list order. Sprite is one static sheet shared by all components.
 */
#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;
using GameRuntime;
using System.Collections.Generic;
#endregion

namespace Screen.UI
{
    public abstract class UIComponent
    {
        public static SpriteSheet Sprite
        {
            get;
            set;
        }
        public Vector2 OffsetPos { get; set; }
        public Vector2 Margin { get; set; }
        public UIAlignment Align { get; set; }

        TimeSpan transitionOnTime = TimeSpan.Zero;
        public TimeSpan TransitionOnTime
        {
            get
            {
                return transitionOnTime;
            }
            set
            {
                transitionOnTime = value;
            }
        }
        TimeSpan transitionOffTime = TimeSpan.Zero;
        public TimeSpan TransitionOffTime
        {
            get
            {
                return transitionOffTime;
            }
            set
            {
                transitionOffTime = value;
            }
        }
        float transitionPosition;
        public float TransitionPosition
        {
            get
            {
                return transitionPosition;
            }
            set
            {
                transitionPosition = value;
            }
        }
        public byte TransitionAlpha
        {
            get
            {
                // Maps position 0..1 onto 0..255; 0.5 gives 127.
                return (byte)(TransitionPosition * 255f);
            }
        }
        public float ForeAlpha
        {
            get
            {
                // Position minus how transparent ForeColor is. With alpha 178 the subtraction is
                // about 0.30, so at full position this is about 0.70; it drops below zero early in
                // the fade.
                return (TransitionPosition - ((255 - ForeColor.A) / 255f));
            }
        }
        public float BackAlpha
        {
            get
            {
                return (TransitionPosition - ((255 - BackColor.A) / 255f));
            }
        }
        public Color ForeColor { get; set; }
        public Color BackColor { get; set; }
        bool isExiting;
        public bool IsExiting
        {
            get { return isExiting; }
            protected internal set { isExiting = value; }
        }

        public float Rotation { get; set; }
        public virtual Vector2 Origin
        {
            get
            {
                // Origin is the centre of Bounds.
                Point center = Bounds.Center;
                return new Vector2(center.X, center.Y);
            }
        }
        Vector2 scale = Vector2.One;
        public Vector2 Scale
        {
            get
            {
                return scale;
            }
            set
            {
                scale = value;
            }
        }

        Vector2 position;
        /// <summary>
        /// Slide offset that Refresh recomputes from TransDest; it is zero once the transition
        /// position reaches 1.
        /// </summary>
        Vector2 transPosition = Vector2.Zero;
        public Vector2 Position
        {
            get
            {
                // Reads include the slide offset but the setter stores only the base position, so
                // reading back during a transition returns a different value from the one written.
                return position + transPosition;
            }
            set
            {
                position = value;
            }
        }

        public Rectangle Bounds
        {
            get
            {
                // Screen rectangle from Position, the parent-supplied OffsetPos and Margin,
                // truncated to whole pixels.
                return new Rectangle((int)(Position.X + OffsetPos.X + Margin.X)
                                    ,(int)(Position.Y + OffsetPos.Y + Margin.Y)
                                    , Width, Height);
            }
        }
        int width;
        public int Width
        {
            get
            {
                return width;
            }
            set
            {
                width = value;
            }
        }
        int height;
        public int Height
        {
            get
            {
                return height;
            }
            set
            {
                height = value;
            }
        }

        UIState state;
        public UIState State
        {
            get
            {
                return state;
            }
            set
            {
                state = value;
            }
        }
        bool focus;
        Vector2 transDest = Vector2.Zero;
        public Vector2 TransDest
        {
            get
            {
                return transDest;
            }
            set
            {
                transDest = value;
            }
        }
        bool enableFadeAlpha = true;
        public bool EnableFadeAlpha
        {
            get
            {
                return enableFadeAlpha;
            }
            set
            {
                enableFadeAlpha = value;
            }
        }
        public bool IsFocused
        {
            get
            {
                return focus;
            }
            set
            {
                focus = value;
            }
        }

        /// <summary>
        /// Focus highlight level from 0 to 1. It rises in the Active state and drops straight to 0
        /// when focus is lost.
        /// </summary>
        protected float focusFade;
        protected double totalTime;

        /// <summary>
        /// Colour snapshot used by Refresh: org is the colour with alpha 0, trg is the full colour.
        /// </summary>
        protected Color trgForeColor, orgForeColor, trgBackColor, orgBackColor;

        public virtual void Update(GameTime gameTime, bool isFocused)
        {
            totalTime = gameTime.TotalGameTime.TotalSeconds;

            // An exiting component counts down toward 0. Otherwise it counts up and stays
            // TransitionOn until it reaches 1, then becomes Active.
            if (IsExiting)
            {
                State = UIState.TransitionOff;
                if (!UpdateTransition(gameTime, transitionOffTime, -1))
                {
                }
            }
            else if (UpdateTransition(gameTime, transitionOnTime, +1))
            {
                State = UIState.TransitionOn;
            }
            else
            {
                State = UIState.Active;
                // At 4 per second, the focus fade reaches 1 after 0.25 seconds of focus.
                float speed = (float)gameTime.ElapsedGameTime.TotalSeconds * 4.0f;
                IsFocused = isFocused;
                if (IsFocused)
                {
                    focusFade = Math.Min(focusFade + speed, 1f);
                }
                else
                {
                    focusFade = 0f;
                }
            }
            // Runs every frame, so the colours and slide offset always match the current position.
            Refresh();
        }

        bool UpdateTransition(GameTime gameTime, TimeSpan time, int direction)
        {
            float transitionDelta;
            // A zero duration completes the transition in a single call. Otherwise the step is
            // frame time over duration: 16 ms against 500 ms adds 0.032 per frame.
            if (time == TimeSpan.Zero)
            {
                transitionDelta = 1f;
            }
            else
            {
                transitionDelta = (float)(gameTime.ElapsedGameTime.TotalMilliseconds /
                                          time.TotalMilliseconds);
            }
            transitionPosition += transitionDelta * direction;
            // Returns false once the position reaches the bound in the direction of travel,
            // clamping any overshoot to 0..1. Returns true while it is still moving.
            if (((direction < 0) && (transitionPosition <= 0)) ||
                ((direction > 0) && (transitionPosition >= 1)))
            {
                transitionPosition = MathHelper.Clamp(transitionPosition, 0f, 1f);
                return false;
            }

            return true;
        }

        public virtual void Refresh()
        {
            // フェードイン、フェードアウト時の初期値をセッションのみのスコープで保持するようにする。
            if (TransitionPosition <= 0)
            {
                orgForeColor = new Color(ForeColor.R, ForeColor.G, ForeColor.B, (byte)0);
                trgForeColor = ForeColor;
                orgBackColor = new Color(BackColor.R, BackColor.G, BackColor.B, (byte)0);
                trgBackColor = BackColor;
            }
            if (EnableFadeAlpha)
            {
                // With EnableFadeAlpha off, the colours keep their set values and only the slide
                // offset follows the position.
                ForeColor = Color.Lerp(orgForeColor, trgForeColor, TransitionPosition);
                BackColor = Color.Lerp(orgBackColor, trgBackColor, TransitionPosition);
            }

            // The slide eases out quadratically: at position 0 the full TransDest is added, at 0.5
            // a quarter of it, at 1 none.
            float attenuation = (float)Math.Pow(1f - TransitionPosition, 2);
            transPosition.X = attenuation * TransDest.X;
            transPosition.Y = attenuation * TransDest.Y;
        }

        public virtual void Draw(SpriteBatch sb)
        {
        }

        public virtual void Dispose()
        {
            // Only flags the exit. The component keeps updating while it fades out and stays in
            // any container's list.
            IsExiting = true;
        }
    }

    /// <summary>
    /// Groups child components that are positioned relative to this container's Position.
    /// </summary>
    public class Container : UIComponent
    {
        List<UIComponent> items = new List<UIComponent>();
        public List<UIComponent> Items
        {
            get
            {
                return items;
            }
            set
            {
                items = value;
            }
        }


        ExpandType expand;
        public ExpandType ExpandType
        {
            get
            {
                return expand;
            }
            set
            {
                expand = value;
            }
        }

        public virtual void AddComponent(UIComponent item)
        {
            // New children start at the container's position and take on its fade durations.
            item.OffsetPos = Position;
            item.TransitionOnTime = TransitionOnTime;
            item.TransitionOffTime = TransitionOffTime;
            Items.Add(item);
        }

        public override void Update(GameTime gameTime, bool isFocused)
        {
            base.Update(gameTime, isFocused);

            foreach (UIComponent item in Items)
            {
                // A child's offset follows the container's Position every frame, slide offset
                // included.
                item.OffsetPos = Position;
                // Overrides each child's own fade with the container's position before the child
                // updates, so children never fade on their own schedule; an exiting container
                // takes its children out with it.
                item.TransitionPosition = TransitionPosition;
                item.IsExiting = IsExiting;
                item.Update(gameTime, isFocused);
            }
        }

        public override void Draw(SpriteBatch sb)
        {
            // Children are drawn in list order, so later ones appear on top.
            foreach (UIComponent item in Items)
            {
                item.Draw(sb);
            }
        }
    }
}
