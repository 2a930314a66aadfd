/*
 * Animates a four-vertex quad by rewriting its UVs to show frames from an Atlas. Initialize must
 * set the atlas first, and AddAnim registers frame sequences that are addressed by the returned
 * index. Play shows an animation's first frame and restarts the Draw coroutine, which advances one
 * frame per wait. A looping animation wraps around and fires callback each time. A one-shot
 * animation stops on its last frame and fires callback once. Stop and the frame setters change the
 * same _frame and _index state that Draw reads.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Spritemap : MonoBehaviour
{

    /// <summary>
    /// Frames are atlas frame indices, and _frameRate is the number of seconds each frame stays
    /// shown.
    /// </summary>
    public class Anim
    {
        public int[] _frames;
        public int _frameCnt;
        public float _frameRate;
        public bool _loop;

        public Anim(int[] frames, float frameRate, bool loop)
        {
            this._frames = frames;
            // The count is taken once, so later edits to _frames do not change how far Draw walks.
            this._frameCnt = this._frames.Length;
            this._frameRate = frameRate;
            this._loop = loop;
        }
    }

    /// <summary>
    /// Cleared after a one-shot animation finishes unless keepCallback is set, and kept for every
    /// wrap of a looping animation.
    /// </summary>
    public Action callback;
    public bool keepCallback;
    protected Atlas atlas;
    public int _frame;
    protected int _index;
    protected bool _isPlaying;
    public List<Spritemap.Anim> _anims = new List<Spritemap.Anim>();
    public Spritemap.Anim _anim;
    protected Material _material;

    public void Initialize(ATLAS_ID atlasID)
    {
        this.atlas = Atlas.GetAtlas(atlasID);
    }

    public void Initialize(Atlas atlas)
    {
        this.atlas = atlas;
    }

    public int AddAnim(int[] frames, float frameRate, bool loop = true)
    {
        this._anims.Add(new Spritemap.Anim(frames, frameRate, loop));
        return this._anims.Count - 1;
    }

    /// <summary>
    /// With reset false, a call while something is already playing does nothing, so the current
    /// animation continues.
    /// </summary>
    public void Play(int id, bool reset = true)
    {
        if (!this._isPlaying || reset)
        {
            this._index = 0;
            this._anim = this._anims[id];
            this._frame = this._anim._frames[this._index];
            this._isPlaying = true;
            this.SetFrameNum(this._frame);
            base.StopCoroutine("Draw");
            base.StartCoroutine("Draw");
        }
    }


    /// <summary>
    /// Jumps to the first frame of the given animation, but only if something is playing.
    /// </summary>
    public void Stop(int id)
    {
        if (this._isPlaying)
        {
            this._index = 0;
            this._anim = this._anims[id];
            this._frame = this._anim._frames[this._index];
            this._isPlaying = false;
            this.SetFrameNum(this._frame);
            base.StopCoroutine("Draw");
        }
    }

    /// <summary>
    /// Unlike the overload above, this leaves the current frame on screen.
    /// </summary>
    public void Stop()
    {
        if (this._isPlaying)
        {
            this._index = 0;
            this._isPlaying = false;
            base.StopCoroutine("Draw");
        }
    }

    public void SetFrame(int row, int column)
    {
        this._frame = this.atlas.FrameIdxFromRowAndCol(row, column);
        this.UpdateFrame();
    }

    public int GetFrameRow()
    {
        return this.atlas.GetRowFromFrameIdx(this._frame);
    }

    public int GetFrameColumn()
    {
        return this.atlas.GetColFromFrameIdx(this._frame);
    }

    public void SetFrameNum(int frameNum)
    {
        this._frame = frameNum;
        this.UpdateFrame();
    }

    public int GetFrameNum()
    {
        return this._frame;
    }

    private void UpdateFrame()
    {
        MeshFilter meshFilter = base.GetComponent<MeshFilter>();
        // Meshes that do not have exactly four vertices are left untouched.
        if (meshFilter.mesh.vertexCount == 4)
        {
            Vector2[] uvs = new Vector2[meshFilter.mesh.uv.Length];
            this.atlas.SetCurrentFrame(this._frame, true);
            // The UVs go in the order lower-left, lower-right, upper-left, upper-right, so the
            // quad's vertices must use that order.
            uvs[0] = this.atlas.GetLowerLeftUV();
            uvs[1] = this.atlas.GetLowerRightUV();
            uvs[2] = this.atlas.GetUpperLeftUV();
            uvs[3] = this.atlas.GetUpperRightUV();
            meshFilter.mesh.uv = uvs;
        }
    }

    public IEnumerator Draw()
    {
        while (this._isPlaying)
        {
            // With frames {4,5,6}, _index moves 1, 2, then hits 3, which either wraps to 0 or, for
            // a one-shot animation, is held at 2 with the last frame kept on screen.
            if (++this._index >= this._anim._frameCnt)
            {
                if (this._anim._loop)
                {
                    this._index = 0;
                    if (this.callback != null)
                    {
                        this.callback();
                    }
                }
                else
                {
                    this._index = this._anim._frameCnt - 1;
                    this._isPlaying = false;
                    if (this.callback != null)
                    {
                        this.callback();
                        if (!this.keepCallback)
                        {
                            this.callback = null;
                        }
                    }
                    yield break;
                }
            }
            this._frame = this._anim._frames[this._index];
            this.UpdateFrame();
            if (!this._isPlaying)
            {
                base.StopCoroutine("Draw");
            }
            if (this._isPlaying)
            {
                // The wait is read on each step, so replacing _anim changes the pace at the next
                // frame.
                yield return new WaitForSeconds(this._anim._frameRate);
            }
        }
    }
}
