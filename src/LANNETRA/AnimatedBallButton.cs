namespace LANNETRA
{
	using System.Collections.Generic;
	using UnityEngine;
	using UnityEngine.UI;

	/// <summary>
	/// A glow button whose image cycles through ball sprites; subclasses say which balls and what
	/// a click does.
	/// </summary>
	public abstract class AnimatedBallButton : GlowButton
	{
		[SerializeField]
		[Tooltip("Seconds each ball sprite is shown")]
		private float ballSpriteTime = 0.5f;

		private Image ballImage;

		private int ballIndex;

		private float nextBallTime;

		protected override void Start()
		{
			base.Start();

			this.ballImage = this.GetComponent<Image>();
		}

		protected abstract void OnClicked();

		protected abstract List<Sprite> RetreiveBallSprites();

		/// <summary>
		/// The sprites are asked for on every change, so the cycle follows the balls as they are
		/// won; with none, the image keeps its sprite.
		/// </summary>
		private void Update()
		{
			this.nextBallTime -= Time.deltaTime;
			if (this.nextBallTime > 0f)
			{
				return;
			}
			this.nextBallTime = this.ballSpriteTime;

			List<Sprite> sprites = this.RetreiveBallSprites();
			if (sprites.Count > 0)
			{
				this.ballIndex = (this.ballIndex + 1) % sprites.Count;
				this.ballImage.sprite = sprites[this.ballIndex];
			}
		}
	}
}
