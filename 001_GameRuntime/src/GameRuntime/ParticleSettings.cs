/*
 * Holds particle-effect parameters as public fields with no logic. Most come in Min/Max pairs that
 * give a range. Duration is a TimeSpan with a separate float for its randomness, and the two Blend
 * fields are XNA blend factors for the source and the destination.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace GameRuntime
{
    /// <summary>
    /// パーティクルの設定 (ParticleSettingsReader が読み込む)
    /// </summary>
    public class ParticleSettings
    {
        public string TextureName;
        public int MaxParticles;
        public TimeSpan Duration;
        public float DurationRandomness;
        public float EmitterVelocitySensitivity;
        public float MinHorizontalVelocity;
        public float MaxHorizontalVelocity;
        public float MinVerticalVelocity;
        public float MaxVerticalVelocity;
        public Vector3 Gravity;
        public float EndVelocity;
        public Color MinColor;
        public Color MaxColor;
        public float MinRotateSpeed;
        public float MaxRotateSpeed;
        public float MinStartSize;
        public float MaxStartSize;
        public float MinEndSize;
        public float MaxEndSize;
        public Blend SourceBlend;
        public Blend DestinationBlend;
    }
}
