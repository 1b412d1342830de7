/*
 * Rebuilds a ParticleSettings object from compiled content by reading each field from the
 * ContentReader in a fixed order. That order must match the order the matching writer used, or
 * every later value is read from the wrong bytes.
 */
using Microsoft.Xna.Framework.Content;

namespace GameRuntime
{
	/// <summary>
	/// Custom content pipeline class serializes a ParticleSettings
	/// object into compiled form, ready for fast runtime loading.
	/// </summary>
	class ParticleSettingsReader : ContentTypeReader<ParticleSettings>
	{
		/// <summary>
		/// existingInstance is ignored, so each load returns a new object.
		/// </summary>
		protected override ParticleSettings Read(ContentReader input, ParticleSettings existingInstance)
		{
			ParticleSettings settings = new ParticleSettings();

			settings.TextureName = input.ReadString();

			settings.MaxParticles = input.ReadInt32();

			// TimeSpan, Color and Blend go through ReadObject, so their layout is whatever the
			// content pipeline's type serializer produced for them.
			settings.Duration = input.ReadObject<System.TimeSpan>();
			settings.DurationRandomness = input.ReadSingle();
			settings.EmitterVelocitySensitivity = input.ReadSingle();

			settings.MinHorizontalVelocity = input.ReadSingle();
			settings.MaxHorizontalVelocity = input.ReadSingle();

			settings.MinVerticalVelocity = input.ReadSingle();
			settings.MaxVerticalVelocity = input.ReadSingle();

			settings.Gravity = input.ReadVector3();

			settings.EndVelocity = input.ReadSingle();

			settings.MinColor = input.ReadObject<Microsoft.Xna.Framework.Color>();
			settings.MaxColor = input.ReadObject<Microsoft.Xna.Framework.Color>();

			settings.MinRotateSpeed = input.ReadSingle();
			settings.MaxRotateSpeed = input.ReadSingle();

			settings.MinStartSize = input.ReadSingle();
			settings.MaxStartSize = input.ReadSingle();
			settings.MinEndSize = input.ReadSingle();
			settings.MaxEndSize = input.ReadSingle();

			// The two blend modes are the last values, and nothing after them is consumed.
			settings.SourceBlend = input.ReadObject<Microsoft.Xna.Framework.Graphics.Blend>();
			settings.DestinationBlend = input.ReadObject<Microsoft.Xna.Framework.Graphics.Blend>();

			return settings;
		}
	}
}
