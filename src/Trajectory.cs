/*
 * Previews a shot by stepping a copy of its velocity through Bullet.G and
 * Bullet.CheckCollisionFromPos, placing reused dot objects along the path. Draw returns the grid
 * cell of the first block hit, and moves the Aim marker onto it. It returns zero when nothing is
 * hit or the static locked flag is set. Remove only hides the dots, so the next Draw can reuse
 * them.
 */
using UnityEngine;
using System.Collections.Generic;

public class Trajectory : MonoBehaviour
{
	public static bool locked = false;
	public static float delta = 0.022f;
	
	public List<GameObject> pixel = new List<GameObject>();
	public Gun owner;
	public int cnt;

	private float ALPHA_NORMAL = 0.6f;
	private float ALPHA_NORMAL_SEL = 0.9f;
	private float ALPHA_DARK = 0.4f;
	private float ALPHA_DARK_SEL = 0.6f;

	public Vector2 Draw(Vector3 vel, string hexcolor, bool highlight, bool forceTargetHL = false)
	{
		var structPos = Vector2.zero;

		if (!locked)
		{
			this.cnt = 0;

			var fvel = vel;
			var fakePos = transform.position;

			int stepsLeft = 2550; // max trajectory length
			int interval = Mathf.RoundToInt(0.02f / Time.fixedDeltaTime); // physics steps between dots
			int cIV = 0;
			int blinkTime = 2;
			bool alphaUp = true;
			bool finish = false;
			var pColor = SpriteUtils.HexToColor(hexcolor, 1f);
			GameObject newDot = null;
			Block hitBlock = null;
			pColor.a = ALPHA_NORMAL;

			if (GameManager.GetCurrentThemeID() == THEME_ID.Night || GameManager.GetCurrentThemeID() == THEME_ID.DeepSpace)
			{
				pColor.a = ALPHA_DARK;
			}

			if (vel.x < 0)
			{
				pColor.a *= 0.85f;
			}

			var dotScaleSmall = new Vector3(0.2f, 0.2f, 1);
			var dotPosSmall = new Vector3(-0.052f, 0.052f, 0);
			var dotScaleBig = new Vector3(0.3f, 0.3f, 1);
			var dotPosBig = new Vector3(-0.10f, 0.10f, 0);
			var newScale = dotScaleBig;
			var newPos = dotPosBig;

			if (highlight)
			{
				pColor.a = ALPHA_NORMAL_SEL;

				if (GameManager.GetCurrentThemeID() == THEME_ID.Night || GameManager.GetCurrentThemeID() == THEME_ID.DeepSpace)
				{
					pColor.a = ALPHA_DARK_SEL;
				}
			}

			// A purely vertical shot draws invisible dots and skips the Aim marker below.
			if (vel.x == 0)
			{
				pColor.a = 0f;
			}
			
			var alpha = pColor.a;

			// The path ends on a hit, after 2550 steps, or when the point leaves the view.
			while (!finish && stepsLeft-- > 0 && BlockField.IsInViewPos(fakePos))
			{
				// Velocity is updated before position, one fixed step at a time.
				fvel += Bullet.G * Time.fixedDeltaTime;
				fakePos += fvel * Time.fixedDeltaTime;
				
				hitBlock = Bullet.CheckCollisionFromPos(fakePos, owner);
				finish = hitBlock != null;

				// Guns on the owner's own side do not stop the path.
				if (finish && hitBlock.GetBlockType() == BLOCK_TYPE.GUN && owner.isEnemy == hitBlock.GetComponent<Gun>().isEnemy)
				{
					finish = false;
				}

				if (finish)
				{
					if (highlight || forceTargetHL)
					{
						if (vel.x != 0)
						{
							Aim.I.transform.position = hitBlock.transform.position + new Vector3(-0.5f, 0.5f, BlockField.GetLayer(LAYER.AIM));

							if (hitBlock.GetBlockType() == BLOCK_TYPE.GUN)
							{
								Aim.I.PlayGun(hitBlock.GetComponent<Gun>().isEnemy);
							}

							else
							{
								if (!owner.isEnemy)
								{
									Aim.I.PlayBlock();
								}
							}
						}
					}

					structPos = new Vector2(hitBlock.GetGX(), hitBlock.GetGY());
					break;
				}

				// new interval
				if (++cIV == interval)
				{
					// With a fixed step of 0.02 s the interval is 1, so every step places a dot;
					// at 0.01 s it is 2. Dots alternate between bright-small and dim-big at 30
					// percent alpha. blinkTime starts at 2, so only the first dot is hidden.
					cIV = 0;
					pColor.a = alphaUp ? alpha : alpha * 0.3f;
					newScale = !alphaUp ? dotScaleBig : dotScaleSmall;
					newPos = !alphaUp ? dotPosBig : dotPosSmall;
					alphaUp = !alphaUp;
					
					// hide the first dot
					if (--blinkTime > 0)
					{
						pColor.a = 0f;
					}

					// new object or use old one
					if (pixel.Count <= this.cnt)
					{
						// pixel
						newDot = (GameObject)GameObject.Instantiate(Resources.Load("TrajectoryParticle"));
						newDot.transform.parent = transform;
						newDot.transform.localPosition = new Vector3(0, 0, 0);
						Block.Colorize(newDot, pColor);

						// add to list
						pixel.Add(newDot);
					}

					else
					{
						// Existing dots are reused and shown again after Remove has hidden them.
						newDot = pixel[this.cnt];
						newDot.renderer.enabled = true;
						Block.Colorize(newDot, pColor);
					}

					newDot.transform.position = fakePos + newPos;
					newDot.transform.localScale = newScale;

					// index
					this.cnt++;
				}
			}

			// destroy unused particles
			while (this.cnt < pixel.Count)
			{
				// Surplus dots left from a longer earlier path are destroyed, so pixel holds only
				// what this path needs.
				newDot = pixel[pixel.Count - 1];
				pixel.Remove(newDot);
				Destroy(newDot);
			}

			if (!finish)
			{
				Aim.I.Hide();
			}
		}

		return structPos;
	}

	public void Remove()
	{
		var amount = pixel.Count;

		for (int i = 0; i < amount; i++)
		{
			if (pixel[i] != null)
			{
				pixel[i].renderer.enabled = false;
			}
		}
	}
}
