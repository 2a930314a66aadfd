/*
 * Draws a speech bubble whose background mesh is sized to its text, then reveals that text one
 * character at a time. Setting Text marks the bubble dirty. The next Update returns the previous
 * GUIText objects to a static pool that every bubble shares, splits the text into paragraphs at
 * [P], and measures and word-wraps each paragraph. It then builds a tiled background with an
 * optional tip and either starts the AnimateText coroutine or shows the confirm button directly.
 * AnimateText turns the inline tags into pauses, line breaks and rich-text spans, and it shows the
 * confirm button when it is done. Update then waits for the action input to set confirmed, which
 * HasFinished reports.
 */
using UnityEngine;
using System.Text.RegularExpressions;
using System.Collections;
using System.Collections.Generic;
using System;

public class GuiSpeechBubble : MonoBehaviour {

    const int vertexCount = 16;

    /// <summary>
    /// Inline tags: [P] splits paragraphs, [BR] breaks a line, [PAUSE] delays the reveal, and [B],
    /// [H], [G] and [BG] switch bold or colored spans on and off.
    /// </summary>
    const string P_TAG = "[P]";
    const string BR_TAG = "[BR]";
    const string B_TAG = "[B]";
    const string H_TAG = "[H]";
    const string GOAL_TAG = "[G]";
    const string BONUS_GOAL_TAG = "[BG]";
    const string PAUSE_TAG = "[PAUSE]";

    public GameObject guiCam;
    public GameObject guiTextRoot;
    public GameObject bubbleTextPrototype;
    public GameObject bubbleConfirmPrototype;
    GameObject bubbleConfirm;

    /// <summary>
    /// Awake applies the inspector value through ChangeBubbleMode; at runtime, call that method
    /// rather than assigning the field, so the atlases and colors follow.
    /// </summary>
    public Mode bubbleMode;

    public enum Mode {
        WHITE,
        WHITE_THINK,
        BLUE,
        BLUE_THINK,
        PINK,
        PINK_THINK
    }

    /// <summary>
    /// PrepareMesh uses the integer value directly as the tip atlas frame, so reordering these
    /// members changes which tip frame is drawn.
    /// </summary>
    public enum TipMode {
        NONE,
        RIGHT,
        CENTER,
        LEFT
    }

    /// <summary>
    /// Picks the body atlas aB, the tip atlas aT, the text color and the cursor frame passed to the
    /// confirm button; the THINK variants turn off the speaking trigger through allowSfx. The
    /// existing mesh and text colors are only rebuilt the next time the text changes.
    /// </summary>
    public void ChangeBubbleMode(Mode bubbleMode) {
        this.bubbleMode = bubbleMode;
        this.lockSfx = false;
        this.allowSfx = true;
        switch (bubbleMode) {
            case Mode.WHITE:
                aB = Atlas.GetAtlas(ATLAS_ID.SB_WHITE_NORMAL);
                aT = Atlas.GetAtlas(ATLAS_ID.SB_WHITE_TIP);
                this.textColor = Color.white;
                this.cursorNum = 1;
                break;
            case Mode.WHITE_THINK:
                aB = Atlas.GetAtlas(ATLAS_ID.SB_WHITE_THINK);
                aT = Atlas.GetAtlas(ATLAS_ID.SB_WHITE_THINK_TIP);
                this.textColor = Color.white;
                this.cursorNum = 1;
                this.allowSfx = false;
                break;
            case Mode.BLUE:
                aB = Atlas.GetAtlas(ATLAS_ID.SB_BLUE_NORMAL);
                aT = Atlas.GetAtlas(ATLAS_ID.SB_BLUE_TIP);
                this.textColor = ColorUtils.HexToColor("cee6ff");
                this.cursorNum = 2;
                break;
            case Mode.BLUE_THINK:
                aB = Atlas.GetAtlas(ATLAS_ID.SB_BLUE_THINK);
                aT = Atlas.GetAtlas(ATLAS_ID.SB_BLUE_THINK_TIP);
                this.textColor = ColorUtils.HexToColor("cee6ff");
                this.cursorNum = 2;
                this.allowSfx = false;
                break;
            case Mode.PINK:
                aB = Atlas.GetAtlas(ATLAS_ID.SB_PINK_NORMAL);
                aT = Atlas.GetAtlas(ATLAS_ID.SB_PINK_TIP);
                this.textColor = ColorUtils.HexToColor("ffbc75");
                this.cursorNum = 3;
                break;
            case Mode.PINK_THINK:
                aB = Atlas.GetAtlas(ATLAS_ID.SB_PINK_THINK);
                aT = Atlas.GetAtlas(ATLAS_ID.SB_PINK_THINK_TIP);
                this.textColor = ColorUtils.HexToColor("f7d1dc");
                this.cursorNum = 3;
                this.allowSfx = false;
                break;
        }
    }

    public static float SPEED_FAST = 61f;
    public static float SPEED_SLOW = 3f;
    /// <summary>
    /// Seconds that a [PAUSE] tag holds the reveal in AnimateText.
    /// </summary>
    public static float PAUSE = .6f;

    /// <summary>
    /// Static, so every bubble instance shares it; objects are taken from and returned to the end
    /// of the list, like a stack.
    /// </summary>
    public static List<GameObject> list = new List<GameObject>();
    /// <summary>
    /// Reuses the last pooled object, or else instantiates the prototype under guiTextRoot; in both
    /// cases the GUIText's enabled state follows bubbleVisible, so a hidden bubble keeps its new
    /// text hidden.
    /// </summary>
    GameObject GetGuiTextFromPool() {
        GameObject go = null;
        if (list.Count > 0) {
            go = list[list.Count - 1];
            list.RemoveAt(list.Count - 1);
        }
        else { 
            go = (GameObject)Instantiate(bubbleTextPrototype);
            go.transform.parent = guiTextRoot.transform;
        }
        go.GetComponent<GUIText>().enabled = bubbleVisible;
        return go;
    }
    /// <summary>
    /// Disables and clears the text before pooling, so a reused object starts blank.
    /// </summary>
    void ReturnGuiTextToPool(GameObject go) {
        list.Add(go);
        go.GetComponent<GUIText>().enabled = false;
        go.GetComponent<GUIText>().text = string.Empty;
    }

    /// <summary>
    /// Parallel arrays indexed by paragraph: the pooled GUIText objects and their measured sizes in
    /// world units.
    /// </summary>
    GameObject[] bubbleTextGos = new GameObject[0];
    Rect[] bubbleRects = new Rect[0];
    /// <summary>
    /// Vertical gap in world units between paragraphs, used both in the total height and when the
    /// texts are stacked.
    /// </summary>
    public float paragraphSpace = 7f;
    /// <summary>
    /// Wrap threshold in world units; when pack is off it is also the fixed width of every
    /// paragraph rect.
    /// </summary>
    public int desiredWidth = 100;
    public float borderScale = 1f;
    public float paddingX = 5f;
    public float paddingY = 2f;
    public TipMode tipMode = TipMode.CENTER;
    public float tipLeftRightOffset = 25f;
    
    public bool pack = true;
    
    public bool animateText = true;
    public bool confirmRequired = true;
    bool allowSfx = true;
    public float animSpeedCharsPerSec = SPEED_FAST;
    /// <summary>
    /// True only once the new text has been laid out, the reveal is over and, if confirmRequired is
    /// set, the player has confirmed.
    /// </summary>
    public bool HasFinished {
        get {
            return !textChanged && !textAnimRunning && (!confirmRequired || confirmed);
        }
    }
    public string text;
    /// <summary>
    /// Assigning through this property, rather than through the public field, sets textChanged, so
    /// the next Update rebuilds the layout, the mesh and the animation.
    /// </summary>
    public string Text {
        set {
            textChanged = true;
            text = value;
        }
    }
    /// <summary>
    /// Offset from the background's lower-right vertex to the confirm button, lifted slightly off
    /// the mesh plane along z.
    /// </summary>
    public Vector3 confirmAnchorOffsetToLR = new Vector3(-15f, 13f, -0.1f);

    public Color textColor = Color.white;
    public Color highlightColor = Color.red;
    /// <summary>
    /// Hex digits without '#', inserted directly into a &lt;color=#...&gt; tag.
    /// </summary>
    public string goalColor = "ebb50f";
    public string bonusGoalColor = "b78164";

    /// <summary>
    /// Greedy word wrap measured with the bubble's own GUIText. Brackets get spaces around them so
    /// that tags split into separate words, and runs of spaces collapse into one. Words are then
    /// appended one at a time, and the line's screen width is measured after each. A word that
    /// pushes the width past maxScreenWidth is cut off and added again after a newline. Tags go
    /// into the result without being measured, and [BR] adds a newline to both strings. Returns the
    /// wrapped text with its tags kept.
    /// </summary>
    static String WrapText(GameObject bubble, string text, float maxScreenWidth) {
        GUIText bubbleText = bubble.GetComponent<GUIText>();

        Regex rgxOpenBracket = new Regex(@"\[");
        Regex rgxCloseBracket = new Regex(@"\]");
        Regex rgxWS = new Regex(@"  +");
        // Words made only of punctuation such as . , ? ! are appended with no space before them.
        Regex rgxPunct = new Regex(@"^[\.|\,|\?|\!]+$");
        // Example: 'a[B]b' becomes 'a [B] b', so the tag splits out as a word of its own.
        text = rgxOpenBracket.Replace(text, " [");
        text = rgxCloseBracket.Replace(text, "] ");
        text = rgxWS.Replace(text, " ");
        string[] words = text.Split(new char[] {' '});

        String wrappedText = string.Empty;
        String tempLine = string.Empty;

        bool isTag = false;
        string lastTag = string.Empty;
        bool isOpenTag = true;
        for (int i = 0; i < words.Length; ++i) {
            String word = words[i].Trim();
            
            if (word.StartsWith("[") && word.EndsWith("]")) {
                isTag = true;
                lastTag = word;
                
                if (word.Equals(BR_TAG)) {
                    tempLine += "\n";
                    wrappedText += "\n";
                }
                else {
                    wrappedText += word;
                }
            }
            else {
                if (tempLine.Length == 0 || rgxPunct.IsMatch(word)) {
                    tempLine += word;
                    wrappedText += word;
                }
                else {
                    tempLine += " " + word;
                    wrappedText += " " + word;
                }

                bubbleText.text = tempLine;
                Rect rect = bubbleText.GetScreenRect();
                // Requiring tempLine to be longer than the word means a single word that is wider
                // than the limit on its own stays on its line instead of being moved.
                if (rect.width > maxScreenWidth && tempLine.Length > word.Length) {
                    // adj strips the space that was added before the word; when the word directly
                    // follows a tag it is 0, and only the word's characters are cut.
                    int adj = isTag ? 0 : 1;
                    tempLine = tempLine.Substring(0, tempLine.Length - (word.Length + adj));
                    wrappedText = wrappedText.Substring(0, wrappedText.Length - (word.Length + adj));

                    tempLine += "\n" + word;
                    wrappedText += "\n" + word;
                    bubbleText.text = tempLine;
                }
                if (isTag) {
                    isTag = false;
                    if (!lastTag.Equals(BR_TAG) && !lastTag.Equals(PAUSE_TAG)) {
                        isOpenTag = !isOpenTag;
                    }
                }
            }
        }
        return wrappedText;
    }

    /// <summary>
    /// Paragraphs split at [P]; _PackageText overwrites an entry with its wrapped form, and
    /// AnimateText reveals from these stored strings.
    /// </summary>
    public string[] paragraphs;
    
    /// <summary>
    /// Returns every object used by the previous text to the pool first, then measures each
    /// paragraph. The result is the text block size in world units: the width of the widest
    /// paragraph (or desiredWidth when pack is off), and the sum of the heights plus one
    /// paragraphSpace between each pair. Example: heights 10, 12 and 8 with a spacing of 7 give 30
    /// + 2·7 = 44.
    /// </summary>
    Rect PackageText() {
        for (int i = 0; i < bubbleTextGos.Length; ++i) {
            ReturnGuiTextToPool(bubbleTextGos[i]);
        }
        paragraphs = text.Split(new string[] { GuiSpeechBubble.P_TAG }, StringSplitOptions.None);
        
        bubbleTextGos = new GameObject[paragraphs.Length];
        bubbleRects = new Rect[paragraphs.Length];
        for (int i = 0; i < paragraphs.Length; ++i) {
            bubbleTextGos[i] = GetGuiTextFromPool();
            bubbleTextGos[i].GetComponent<GUIText>().color = this.textColor;

            // Only the last paragraph counts as lastLine, so only it reserves room for the confirm
            // button.
            bubbleRects[i] = _PackageText(i, true, i >= paragraphs.Length - 1);
        }
        
        float sumH = 0f;
        Array.ForEach<Rect>(bubbleRects, delegate(Rect r) {
            sumH += r.height;
        } );
        
        float maxW = desiredWidth;
        if (pack) {
            maxW = 0f;
            for (int i = 0; i < paragraphs.Length; ++i) {
                maxW = Mathf.Max(maxW, bubbleRects[i].width);
            }
        }
        return new Rect(0f, 0f, maxW, sumH + (bubbleRects.Length - 1) * paragraphSpace);
    }
    
    /// <summary>
    /// Measures paragraph i with its tags stripped and [BR] turned into newlines, and converts the
    /// GUIText screen rect to world units through guiCam. If the paragraph is wider than
    /// desiredWidth, it wraps the stored paragraph and measures again with tryToWrap false, so the
    /// recursion is at most one level deep.
    /// </summary>
    Rect _PackageText(int i, bool tryToWrap, bool lastLine) {
        Rect r;
        
        GUIText guiText = bubbleTextGos[i].GetComponent<GUIText>();
        
        Regex rgxCustomTags = new Regex(@"\[[^\]]+\]");
        String plainText = rgxCustomTags.Replace(paragraphs[i].Replace(BR_TAG, "\n"), string.Empty);
        
        // need space in place to account for size of button
        if (confirmRequired && lastLine) {
            plainText += " XX";
        }
        
        guiText.text = plainText;
        Rect rpos = guiText.GetScreenRect();
        
        Vector3 topleft = guiCam.camera.ScreenToWorldPoint(new Vector3(rpos.xMin, rpos.yMin, 0f));
        Vector2 lowright = guiCam.camera.ScreenToWorldPoint(new Vector3(rpos.xMax, rpos.yMax, 0f));
        
        float worldBubbleWidth = lowright.x - topleft.x;
        // Screen pixels per world unit, used to turn desiredWidth into the screen units that
        // WrapText measures in. Example: a 200 px rect spanning 100 world units gives 2, so a
        // desiredWidth of 100 becomes a 200 px limit.
        float worldPixelWidthScale = rpos.width / worldBubbleWidth;

        if (worldBubbleWidth > desiredWidth && tryToWrap) {
            paragraphs[i] = WrapText(bubbleTextGos[i], paragraphs[i], desiredWidth * worldPixelWidthScale);
            return _PackageText(i, false, lastLine);
        }
        else if (!pack) {
            r = new Rect(0f, 0f, desiredWidth, lowright.y - topleft.y);
        }
        else {
            r = new Rect(0f, 0f, lowright.x - topleft.x, lowright.y - topleft.y);
        }
        
        // Without animation this GUIText is what the player sees, so the ' XX' placeholder is
        // trimmed after measuring; the returned rect still includes its width.
        if (!animateText && confirmRequired && lastLine) {
            guiText.text = plainText.Substring(0, plainText.Length - " XX".Length);
        }
        
        return r;
    }
    
    /// <summary>
    /// Maps a row or column index to atlas cell 0, 1 or 2: the first cell takes the left edge
    /// piece, the last takes the right, and all cells between take the middle. Example with
    /// gridSize 4: 0→0, 1→1, 2→1, 3→2.
    /// </summary>
    int MapGridCellToAtlas3x3(int idx, int gridSize) {
        if (idx == 0) {
            return 0; // left
        }
        else if (idx == gridSize - 1) {
            return 2; // right
        }
        else {
            return 1; // middle
        }
    }
    
    /// <summary>
    /// Builds the background as a grid of square tiles, each one a quad textured with one of nine
    /// aB frames chosen by its edge or corner position, plus an optional tip quad from aT. It also
    /// stores textAnchor and confirmAnchor for later text placement and the confirm button.
    /// </summary>
    void PrepareMesh(Rect r) {
        mf = GetComponent<MeshFilter>();

        bool hasTip = tipMode != TipMode.NONE;
        // The tile side comes from the atlas frame width and is used on both axes, so the tiles
        // are square.
        float segspx = aB.frameWidth;
        float segsx = segspx * borderScale;

        // width and height of the background
        float sx = r.width + 2f *paddingX;
        float sy = r.height + 2f * paddingY;

        // calculate the # of segments to cover the dimensions of the text segment
        int segsX = Math.Max(Mathf.CeilToInt(sx / segsx), 2); // 2 x N, or N x 2
        int segsY = Math.Max(Mathf.CeilToInt(sy / segsx), 2);
        // Sizes are rounded up to whole tiles, with at least two per axis so both edge pieces
        // appear. Example: text 90 wide with paddingX 5 gives sx 100; with 16-unit tiles that is
        // ceil(6.25) = 7 tiles, so the background becomes 112 wide.
        sx = segsX * segsx;
        sy = segsY * segsx;
        float hx = sx / 2f;
        
        // The background's bottom sits at hy, so the tip quad, drawn from y=1 up to (frame height
        // + 1)·borderScale, reaches into the bottom row of tiles.
        float hy = hasTip ? (aT.frameHeight - 1) * borderScale : 0f;

        // ox shifts the box while the tip stays centered on x=0: LEFT puts the box's left edge at
        // −tipLeftRightOffset, so the tip sits that far in from the left, and RIGHT mirrors this.
        float ox = 0f;
        if (tipMode == TipMode.LEFT) {
            ox = hx - tipLeftRightOffset;
        }
        else if (tipMode == TipMode.RIGHT) {
            ox = tipLeftRightOffset - hx;
        }

        Mesh m = new Mesh();

        int meshVertices = segsX * segsY * 4;
        int meshFaces = segsX * segsY * 2;
        
        // The last grid vertex, the lower-right corner of the bottom-right tile, is captured
        // before the tip vertices are appended; confirmAnchor is based on it.
        int segLowerRightIdx = meshVertices - 1;
        if (hasTip) {
            meshVertices += 4;
            meshFaces += 2;
        }

        Vector3[] vertices = new Vector3[meshVertices];
        Vector2[] uvs = new Vector2[meshVertices];
        int[] tris = new int[meshFaces * 3]; // # of faces times 3

        // make mesh for text box
        for (int y = 0; y < segsY; y++) {
            int atlasY = MapGridCellToAtlas3x3(y, segsY);
            for (int x = 0; x < segsX; x++) {
                int atlasX = MapGridCellToAtlas3x3(x, segsX);

                int idx = y * segsX + x;

                // Each tile owns four consecutive vertices (upper-left, upper-right, lower-left,
                // lower-right) and six consecutive triangle indices.
                int vertexIdx = idx * 4;
                int faceIdx = idx * 2 * 3; // 2 faces per segment, 3 indices per face
                // Example: the bottom-right tile has atlasY 2 and atlasX 2, so it uses frame 9;
                // the top-left tile uses frame 1.
                int currFrameNum = atlasY * 3 + atlasX + 1; // need to offset because index 0 is not counted

                // always create vertices from [(-n/2, +n/2),(1+n/2,n/2)]
                // to center mesh, translate each vertex by -n/2
                // then to align mesh, translate everything by +n/2
                vertices [vertexIdx+0] = new Vector3(ox-hx+segsx*x, hy+sy-segsx*y, 0f);
                vertices [vertexIdx+1] = new Vector3(ox-hx+segsx*(x+1), hy+sy-segsx*y, 0f);
                vertices [vertexIdx+2] = new Vector3(ox-hx+segsx*x, hy+sy-segsx*(y+1), 0f);
                vertices [vertexIdx+3] = new Vector3(ox-hx+segsx*(x+1), hy+sy-segsx*(y+1), 0f);

                aB.SetCurrentFrame(currFrameNum);
                uvs [vertexIdx+0] = aB.GetUpperLeftUV();
                uvs [vertexIdx+1] = aB.GetUpperRightUV();
                uvs [vertexIdx+2] = aB.GetLowerLeftUV();
                uvs [vertexIdx+3] = aB.GetLowerRightUV();

                // Two triangles, (LL, UL, LR) and (LR, UL, UR), cover the quad; the tip quad uses
                // the same winding.
                tris [faceIdx+0] = vertexIdx+2;
                tris [faceIdx+1] = vertexIdx+0;
                tris [faceIdx+2] = vertexIdx+3;
                tris [faceIdx+3] = vertexIdx+3;
                tris [faceIdx+4] = vertexIdx+0;
                tris [faceIdx+5] = vertexIdx+1;
            }
        }
        
        // make mesh for tip
        if (hasTip) {
            // The tip quad is centered on x=0 at z −0.1 and spans the tip frame width.
            vertices[meshVertices - 4] = new Vector3(-aT.frameWidth * borderScale / 2f, (aT.frameHeight + 1) * borderScale, -0.1f);
            vertices[meshVertices - 3] = new Vector3(aT.frameWidth * borderScale / 2f, (aT.frameHeight + 1) * borderScale, -0.1f);
            vertices[meshVertices - 2] = new Vector3(-aT.frameWidth * borderScale / 2f, 1f, -0.1f);
            vertices[meshVertices - 1] = new Vector3(aT.frameWidth * borderScale / 2f, 1f, -0.1f);
            
            aT.SetCurrentFrame((int) tipMode);
            uvs [meshVertices - 4] = aT.GetUpperLeftUV();
            uvs [meshVertices - 3] = aT.GetUpperRightUV();
            uvs [meshVertices - 2] = aT.GetLowerLeftUV();
            uvs [meshVertices - 1] = aT.GetLowerRightUV();

            tris [tris.Length - 6] = meshVertices - 2;
            tris [tris.Length - 5] = meshVertices - 4;
            tris [tris.Length - 4] = meshVertices - 1;
            tris [tris.Length - 3] = meshVertices - 1;
            tris [tris.Length - 2] = meshVertices - 4;
            tris [tris.Length - 1] = meshVertices - 3;
        }

        Vector3[] normals = new Vector3[meshVertices];
        for (int i = 0; i < normals.Length; ++i) {
            normals[i] = Vector3.back;
        }
        m.vertices = vertices;
        m.uv = uvs;
        m.normals = normals;
        m.triangles = tris;

        // The old mesh is destroyed before the new one is assigned, so each rebuild leaves no
        // unused Mesh behind.
        Destroy(mf.mesh);
        mf.mesh = m;

        // The inner top-left corner, inset by the padding; it is local to the bubble and is added
        // to the bubble's position when the texts are placed.
        textAnchor = new Vector3(ox-hx+paddingX, hy+sy-paddingY, 0f);
        confirmAnchor = vertices[segLowerRightIdx] + confirmAnchorOffsetToLR;
    }

    /// <summary>
    /// Applies the inspector mode, so that aB and aT exist before the first Update builds a mesh.
    /// </summary>
    void Awake() {
        ChangeBubbleMode(bubbleMode);
    }
    

    /// <summary>
    /// Taking MAX_POOL_SIZE objects and then returning them all makes the shared pool hold at least
    /// that many. The last character of this object's name must be a digit, or Int32.Parse throws.
    /// </summary>
    void Start() {
        GameObject[] gos = new GameObject[MAX_POOL_SIZE];
        for (int i = 0; i < MAX_POOL_SIZE; ++i) {
            gos[i] = GetGuiTextFromPool();
        }
        for (int i = 0; i < MAX_POOL_SIZE; ++i) {
            ReturnGuiTextToPool(gos[i]);
        }

        animSpeedCharsPerSec = SPEED_FAST;
        
        follower = GetComponent<GuiSpeechBubbleFollow>().followThisGo;
        
        const int NUM_LEN = 1;
        num = Int32.Parse(name.Substring(name.Length - NUM_LEN));
    }

    const int MAX_POOL_SIZE = 10;
    

    Atlas aB;
    Atlas aT;
    MeshFilter mf;
    
    Vector3 textAnchor;
    Vector3 confirmAnchor;
    
    /// <summary>
    /// The reveal cursor: the paragraph index and the character index within it, advanced by
    /// AnimateText and reset by Update when the text changes.
    /// </summary>
    int currentTextDisplayIdx;
    int currentTextBoxIdx;
    bool textChanged;
    bool textAnimRunning;
    bool canConfirm;
    bool confirmed;

    /// <summary>
    /// Whether a bold or colored span is open during the reveal; each occurrence of the matching
    /// tag flips it.
    /// </summary>
    bool rtBold;
    bool rtHighlight;
    
    /// <summary>
    /// Lets other code silence the speaking trigger; ChangeBubbleMode resets it to false.
    /// </summary>
    public bool lockSfx;
    /// <summary>
    /// Counts reveal steps; every fourth step triggers StartSpeaking, and revealing a space resets
    /// the count.
    /// </summary>
    int sfxCnt;

    GameObject follower;
    int num;
    
    public int cursorNum = 1;

    /// <summary>
    /// Returns the index of the tag's closing ']' plus offset, or the index unchanged when ']' is
    /// not found. With offset 0, the caller's ++ then steps past the tag; with offset 1, the
    /// character right after the tag is appended in the same step. Example: currentIdx 5 with txt
    /// '[B]x' gives 5+2+1 = 8, the index of 'x'.
    /// </summary>
    static int _CalcNextCurrentTextDisplayIdx(int currentIdx, string txt, int offset = 0) {
        int lastTagCharIdx = txt.IndexOf(']');
        return lastTagCharIdx > 0 ? currentIdx + lastTagCharIdx + offset : currentIdx;
    }

    /// <summary>
    /// Used both to skip the reveal and to confirm the finished text.
    /// </summary>
    bool CheckConfirmAction() {
        return InputManager.I.GetInputDown(INPUT.Action);
    }
    
    /// <summary>
    /// Reveals one character per frame into each paragraph's GUIText, starting from the cursor that
    /// Update reset. Tags are never shown: [PAUSE] waits PAUSE seconds, [BR] adds a newline, and
    /// the toggle tags open &lt;b&gt; or &lt;color&gt; spans. Pressing action sets doFinish, after
    /// which the loop stops yielding and the rest of the text appears in the same frame. At the end
    /// it places the confirm button and clears textAnimRunning.
    /// </summary>
    IEnumerator AnimateText() {
        textAnimRunning = true;
        
        bool doFinish = false;
        float currentPause = 0f;

        // Matches the closing tags at the end of the text, so each new character can go inside the
        // open span before the closers are added again. Example: '<b>he</b>' becomes '<b>he', then
        // '<b>hel</b>'.
        Regex rgxClosingTag = new Regex(@"(</[^>]+>)+$");
        
        while (currentTextBoxIdx < paragraphs.Length && currentTextDisplayIdx < paragraphs[currentTextBoxIdx].Length) {
            if (CheckConfirmAction()) {
                doFinish = true;
            }
            // Counts a pending pause down one frame at a time; pressing action during the pause
            // ends it and switches to finishing.
            while (!doFinish && currentPause > 0f) {
                if (CheckConfirmAction()) {
                    doFinish = true;
                    break;
                }
                currentPause -= Time.deltaTime;
                yield return null;
            }
           
            GUIText guiText = bubbleTextGos[currentTextBoxIdx].GetComponent<GUIText>();
            
            bool appendText = true;
            bool doPause = false;
            
            string txt = paragraphs[currentTextBoxIdx].Substring(currentTextDisplayIdx);
            if (txt.StartsWith(PAUSE_TAG)) {
                appendText = false;
                doPause = true;
                currentTextDisplayIdx = _CalcNextCurrentTextDisplayIdx(currentTextDisplayIdx, txt);
            }
            else if (txt.StartsWith(BR_TAG)) {
                // A line break that WrapText did not already turn into one.
                appendText = false;
                currentTextDisplayIdx = _CalcNextCurrentTextDisplayIdx(currentTextDisplayIdx, txt);
                guiText.text += "\n";
            }
            else if (txt.StartsWith(B_TAG)) {
                // The toggles are shared: the first [B] opens bold and the next one closes it, and
                // [H], [G] and [BG] all flip the same rtHighlight flag, so any of them ends a span
                // started by another.
                rtBold = !rtBold;
                currentTextDisplayIdx = _CalcNextCurrentTextDisplayIdx(currentTextDisplayIdx, txt, 1);
                if (rtBold) {
                    guiText.text += "<b>";
                }
            }
            else if (txt.StartsWith(H_TAG)) {
                rtHighlight = !rtHighlight;
                currentTextDisplayIdx = _CalcNextCurrentTextDisplayIdx(currentTextDisplayIdx, txt, 1);
                if (rtHighlight) {
                    guiText.text += "<color=#" + ColorUtils.ColorToHex((Color32)highlightColor) + ">";
                }
            }
            else if (txt.StartsWith(GOAL_TAG)) {
                rtHighlight = !rtHighlight;
                currentTextDisplayIdx = _CalcNextCurrentTextDisplayIdx(currentTextDisplayIdx, txt, 1);
                if (rtHighlight) {
                    guiText.text += "<color=#" + goalColor + ">";
                }
            }
            else if (txt.StartsWith(BONUS_GOAL_TAG)) {
                rtHighlight = !rtHighlight;
                currentTextDisplayIdx = _CalcNextCurrentTextDisplayIdx(currentTextDisplayIdx, txt, 1);
                if (rtHighlight) {
                    guiText.text += "<color=#" + bonusGoalColor + ">";
                }
            }
            
            // The bounds check matters when a toggle tag ends the paragraph, because offset 1 then
            // puts the cursor past the last character.
            if (appendText && currentTextDisplayIdx < paragraphs[currentTextBoxIdx].Length) {
                if (rtBold || rtHighlight) {
                    guiText.text = rgxClosingTag.Replace(guiText.text, string.Empty);
                }
                
                // A space resets sfxCnt, so the speaking count restarts at each word.
                if (paragraphs[currentTextBoxIdx][currentTextDisplayIdx].ToString().Equals(" ")) {
                    sfxCnt = 0;
                    print("found space");
                }

                guiText.text += paragraphs[currentTextBoxIdx][currentTextDisplayIdx];

                if (rtBold) {
                    guiText.text += "</b>";
                }
                if (rtHighlight) {
                    guiText.text += "</color>";
                }
            }
            
            ++currentTextDisplayIdx;
            
            // Moving to the next paragraph resets the character index; the while condition ends
            // the loop after the last paragraph.
            if (currentTextDisplayIdx >= paragraphs[currentTextBoxIdx].Length) {
                ++currentTextBoxIdx;
                currentTextDisplayIdx = 0;
            }
            
            // text sfx
            if (allowSfx && !lockSfx) {
                // Every fourth step asks the followed object to StartSpeaking, and no error is
                // raised if it has no receiver; while finishing, the count still advances but no
                // message is sent.
                if (++sfxCnt >= 4) {
                    sfxCnt = 0;

                    float vol = .25f;
                    if (num == 4) {
                        vol = 1f;
                    }

                    follower = GetComponent<GuiSpeechBubbleFollow>().followThisGo;
                    if (follower != null && !doFinish) {
                        follower.SendMessage("StartSpeaking", 1, SendMessageOptions.DontRequireReceiver);
                    }
                }
            }
            
            // Unless finishing, each step waits one frame; a [PAUSE] also sets currentPause, which
            // the inner loop counts down at the start of the next step.
            if (!doFinish) {
                if (doPause) {
                    currentPause = PAUSE;
                }
                yield return null;
            }
        }

        
        PlaceConfirmButton();
        
        textAnimRunning = false;
    }
    /// <summary>
    /// With confirmRequired set, it allows confirming and shows the button at confirmAnchor,
    /// creating the button once as a child of this bubble; cursorNum picks its blinking frame.
    /// </summary>
    void PlaceConfirmButton() {
        if (confirmRequired) {
            canConfirm = true;
            if (bubbleConfirm == null) {
                bubbleConfirm = (GameObject)Instantiate(bubbleConfirmPrototype);
                bubbleConfirm.transform.parent = transform;
            }
            bubbleConfirm.GetComponent<GuiSpeechBubbleConfirm>().Show(confirmAnchor, cursorNum);
        }
    }
    
    
    
    /// <summary>
    /// Stacks the paragraphs downward from textAnchor: each one is moved down by the heights of all
    /// earlier paragraphs plus one paragraphSpace for each. Example: heights 10 and 12 with a
    /// spacing of 7 put the third paragraph at −(10+7)−(12+7) = −36. Called every Update and by
    /// GuiSpeechBubbleFollow after it moves the bubble.
    /// </summary>
    public void UpdateTextTransformations() {
        float offsetY = 0f;
        for (int i = 0; i < bubbleTextGos.Length; i++) {
            if (i > 0) {
                // first offset is always 0, so use the prior text's rect
                // to calc otherwise
                offsetY -= bubbleRects[i-1].height + paragraphSpace;
            }
            bubbleTextGos[i].transform.localScale = Vector3.one;
            bubbleTextGos[i].transform.localPosition = new Vector3(transform.position.x + textAnchor.x, transform.position.y + textAnchor.y + offsetY, 0f);
        }
    }
    
    bool bubbleVisible = true;

    /// <summary>
    /// Order each frame: place the texts, rebuild if the text changed, switch rendering back on if
    /// the bubble is shown, then poll for confirmation.
    /// </summary>
    void Update() {
        UpdateTextTransformations();
        
        if (textChanged) {
            // Any running reveal is stopped, so that only the coroutine started below advances the
            // cursor and writes text.
            StopAllCoroutines();
            textAnimRunning = false;
            canConfirm = false;
            confirmed = false;

            Rect bubbleRect = PackageText();
            PrepareMesh(bubbleRect);

            textChanged = false;
            
            if (animateText) {
                for (int i = 0; i < bubbleTextGos.Length; i++) {
                    bubbleTextGos[i].GetComponent<GUIText>().text = string.Empty;
                }
                // The span flags and the cursor are reset, so the new reveal starts at the first
                // character with no open tags.
                rtBold = rtHighlight = false;

                currentTextDisplayIdx = 0;
                currentTextBoxIdx = 0;
            
                StartCoroutine("AnimateText");
            }
            else {
                PlaceConfirmButton();
            }
        }

        // Show only sets bubbleVisible; the renderer and the texts are switched back on here, on
        // the following Update.
        if (bubbleVisible) {
            if (!this.gameObject.renderer.enabled) {

                this.gameObject.renderer.enabled = true;
                for (int i = 0; i < bubbleTextGos.Length; i++) {
                    bubbleTextGos [i].GetComponent<GUIText>().enabled = true;
                }
            }
        }
        
        if (canConfirm) {
            // A timeScale of 2 or more confirms automatically, without input.
            if (Time.timeScale >= 2f || CheckConfirmAction()) {
                canConfirm = false;
                confirmed = true;
                bubbleConfirm.GetComponent<GuiSpeechBubbleConfirm>().Hide();
            }
        }
    }

    public void Show() {
        bubbleVisible = true;
    }

    /// <summary>
    /// Stops the reveal at once and leaves the text partly shown; textAnimRunning stays true until
    /// new text is set, so HasFinished stays false.
    /// </summary>
    public void Hide() {
        StopAllCoroutines();
        
        bubbleVisible = false;
        this.gameObject.renderer.enabled = false;
        for (int i = 0; i < bubbleTextGos.Length; i++) {
            bubbleTextGos[i].GetComponent<GUIText>().enabled = false;
        }

        // The button is hidden only while confirmation is pending; canConfirm stays set, so the
        // action input can still confirm while the bubble is hidden.
        if (canConfirm) {
            bubbleConfirm.GetComponent<GuiSpeechBubbleConfirm>().Hide();
        }
    }
}
