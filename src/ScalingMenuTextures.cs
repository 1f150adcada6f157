/*
 * Sizes and places a GUITexture, or offsets a GUIText, relative to screen width, and can fade it
 * and cycle its texture. Start launches Go, which waits executionWait seconds and runs MenuScaling
 * once. If fading in, Go then zeroes the alpha, and it chains StartFading, which fades in, fades
 * out, and may then disable or destroy the object. Update calls AnimateGUI every frame, and also
 * reruns MenuScaling every frame when TESTMODE is on. The guiFade and guiAnimation instances hold
 * shared state, and AnimateGUI writes its tick time and frame index back into guiAnimation.
 */
using UnityEngine;
using System.Collections;

[ExecuteInEditMode]
public class ScalingMenuTextures : MonoBehaviour
{
/// <summary>
/// Anchor choices for MenuScaling: each one picks a base x of -width, -width/2 or 0 and a base y of
/// height, height/2 or -height. None uses the same base as TopLeft.
/// </summary>
public enum mode {None, TopLeft, TopCenter, TopRight, CenterLeft, CenterCenter, CenterRight, BottomLeft, BottomCenter, BottomRight}
public enum attached {None, Bottom}
public enum attachedMove {None, Left}

//Testmode
public GuiFade guiFade; //needed to acces settings from editor inspector
public GuiAnimation guiAnimation; //needed to acces settings from editor inspector

public bool TESTMODE;
public float executionWait;

//Scaling
public mode modus;
/// <summary>
/// Fraction of Screen.width used as the final texture width, e.g. 0.25 on a 1280-pixel screen gives
/// 320.
/// </summary>
public float breiteProzent;
/// <summary>
/// Pixel nudges: moveRight minus moveLeft is added to x, and moveTop minus moveBottom is added to
/// y, in every mode.
/// </summary>
public int moveRight;
public int moveLeft;
public int moveBottom;
public int moveTop;

public GameObject attachment;
public attached attach;
public attachedMove attachMove;
/// <summary>
/// Fraction of the attachment's inset width to shift left when attachMove is Left.
/// </summary>
public float AttachMovePerc;

private int textureHeight;
private int textureWidth;
private float textureRatio;
private float endTextureWidth;
/// <summary>
/// These persist between MenuScaling calls, so without a GUITexture they keep their earlier values,
/// which start at zero.
/// </summary>
private float endTextureHeigh;

void Start ()
{
StartCoroutine(Go());
		if (TESTMODE == true)
		{
		Debug.Log("GUIScaling Testmode is Aktive! Only Enable this in Playmode. In GameObject: " + gameObject.name);
		}
}

void Update ()
{
if (TESTMODE == true) {
// Rescaling every frame makes inspector edits and screen size changes show at once.
MenuScaling();
}
AnimateGUI();
}

IEnumerator Go() {
//This makes sure that the array is always set up correctly, if you want to have less images than the array is initially set to. Otherwise you would also get errors if the image is not there.
guiAnimation.textureArrayEnd = guiAnimation.textures.Length;

//Wait to execute Scaling. This is out of Testmode for Performance reasons.
yield return new WaitForSeconds(executionWait);
MenuScaling();

//Sets the correct Transparency (Alpha) to 0, if you want to fade the texture in otherwise it could only be seen for a split second.
if (guiFade.fadeIn == true) {
GetComponent<GUITexture>().color = new Color(GetComponent<GUITexture>().color.r, GetComponent<GUITexture>().color.g, GetComponent<GUITexture>().color.b, 0f);
}

//Starts fading.
if (guiFade.fadeIn == true || guiFade.fadeOut == true) {
StartCoroutine(StartFading());
}
}

/// <summary>
/// Each fade is awaited through StartCoroutine, so fade-out starts only after fade-in ends, and
/// disabling or destroying waits for both.
/// </summary>
IEnumerator StartFading() {
if (guiFade.fadeIn == true) {
yield return StartCoroutine(
Fade(0.0f, 1.0f, guiFade.fadeDuration)
);
}
if (guiFade.fadeOut == true) {
yield return StartCoroutine(
Fade(1.0f, 0.0f, guiFade.fadeDuration)
);
}
if (guiFade.disableAtEnd == true) {
GetComponent<GUITexture>().enabled = false;
}
if (guiFade.destroyAtEnd == true) {
Destroy(gameObject);
}
}

IEnumerator Fade(float startLevel, float endLevel, float time) {
// t grows by deltaTime/time each frame, so a 2-second fade at 60 fps steps about 0.0083 per frame
// and takes about 120 frames.
float speed = 1.0f/time;
// The loop stops before t reaches 1, so the last alpha written is just short of endLevel.
for (float t = 0.0f; t < 1.0; t += Time.deltaTime*speed) {
float a = Mathf.Lerp(startLevel, endLevel, t);
GetComponent<GUITexture>().color = new Color(GetComponent<GUITexture>().color.r, GetComponent<GUITexture>().color.g, GetComponent<GUITexture>().color.b, a);
yield return 0;
} 
}

void AnimateGUI () {
// Advances at most one frame per call, once timeBeforeChange seconds have passed since the last
// tick.
if (guiAnimation.animateGui == true && Time.time >= guiAnimation.timeLastTick + guiAnimation.timeBeforeChange) {
//Set the last tick of the animation.
guiAnimation.timeLastTick = Time.time;

//Something goes wrong if there are no Textures in our array.
if (guiAnimation.textures.Length == 0 || !guiAnimation.textures[guiAnimation.lastTextureUsed]) {
// An empty array logs and returns, while a null current slot only logs and the cycle continues.
Debug.Log("There are no Textures in the Array.");
if (guiAnimation.textures.Length == 0) {
return;
}
}

//change the texture/counter accordingly
guiAnimation.lastTextureUsed++;
  
//If we are at the end of our texture Array => go to the start.
if (guiAnimation.lastTextureUsed >= guiAnimation.textureArrayEnd || !guiAnimation.textures[guiAnimation.lastTextureUsed]) {
guiAnimation.lastTextureUsed = 0;
}

//Set the new texture.
GetComponent<GUITexture>().texture = guiAnimation.textures[guiAnimation.lastTextureUsed];
}
}


/// <summary>
/// Width comes from the screen width and height from the texture's aspect ratio, then pixelInset is
/// written for the chosen anchor. Only None and TopLeft check for a GUITexture and fall back to a
/// GUIText pixelOffset.
/// </summary>
void MenuScaling () {
float MoveAttachY = 0.0f;
float MoveAttachX = 0.0f;

if (GetComponent<GUITexture>()) 
{
textureHeight = GetComponent<GUITexture>().texture.height;
	textureWidth = GetComponent<GUITexture>().texture.width;
	// The float cast avoids integer division. Example: a 512x256 texture gives a ratio of 0.5, so
	// a width of 320 gives a height of 160.
	textureRatio = textureHeight / (float)textureWidth;
	endTextureWidth = Screen.width * breiteProzent;
	 
	endTextureHeigh = endTextureWidth * textureRatio;

}
	
if (attachment) {

// Enums are compared by their names as strings, which gives the same result as comparing their
// values.
if (attach.ToString() == attached.Bottom.ToString() && attachMove.ToString() == attachedMove.None.ToString()) {

// Moves this element down by the attachment's inset height.
MoveAttachY = attachment.GetComponent<GUITexture>().pixelInset.height * -1;

if (GetComponent<GUIText>()) {
// For a GUIText, half of the attachment's inset y is added back.
MoveAttachY = attachment.GetComponent<GUITexture>().pixelInset.height * -1 + attachment.GetComponent<GUITexture>().pixelInset.y/2;
}
}

if (attach.ToString() == attached.Bottom.ToString() && attachMove.ToString() == attachedMove.Left.ToString()) {

MoveAttachY = attachment.GetComponent<GUITexture>().pixelInset.height * -1;

// Example: an attachment width of 200 with AttachMovePerc 0.5 shifts x by -100.
MoveAttachX = attachment.GetComponent<GUITexture>().pixelInset.width * -1 * AttachMovePerc;
}
}

//Axtivates all Modi
if (modus.ToString() == mode.None.ToString()) { 
if (GetComponent<GUITexture>()) {
GetComponent<GUITexture>().pixelInset = new Rect (-endTextureWidth+moveRight-moveLeft+MoveAttachX, endTextureHeigh+moveTop-moveBottom+MoveAttachY,      
endTextureWidth, endTextureHeigh);
}
else if (GetComponent<GUIText>()) {
// Unlike TopLeft, this GUIText offset leaves out MoveAttachX.
GetComponent<GUIText>().pixelOffset =  new Vector2(moveRight - moveLeft, moveTop-moveBottom+MoveAttachY);
}
}

if (modus.ToString() == mode.TopLeft.ToString()) {
if (GetComponent<GUITexture>()) {
GetComponent<GUITexture>().pixelInset = new Rect (-endTextureWidth+moveRight-moveLeft+MoveAttachX, endTextureHeigh+moveTop-moveBottom+MoveAttachY,      
endTextureWidth, endTextureHeigh);
}
else if (GetComponent<GUIText>()) {
GetComponent<GUIText>().pixelOffset =  new Vector2(moveRight - moveLeft+MoveAttachX, moveTop-moveBottom+MoveAttachY);
}
}

if (modus.ToString() == mode.TopCenter.ToString()) {
// From this mode on, the code calls GUITexture without checking that it exists.
GetComponent<GUITexture>().pixelInset = new Rect (-endTextureWidth/2+moveRight-moveLeft+MoveAttachX, endTextureHeigh+moveTop-moveBottom+MoveAttachY,      
endTextureWidth, endTextureHeigh);
}

if (modus.ToString() == mode.TopRight.ToString()) {
GetComponent<GUITexture>().pixelInset = new Rect (0+moveRight-moveLeft+MoveAttachX, endTextureHeigh+moveTop-moveBottom+MoveAttachY,      
endTextureWidth, endTextureHeigh);
}

if (modus.ToString() == mode.CenterLeft.ToString()) {
GetComponent<GUITexture>().pixelInset = new Rect (-endTextureWidth+moveRight-moveLeft+MoveAttachX, endTextureHeigh/2+moveTop-moveBottom+MoveAttachY,      
endTextureWidth, endTextureHeigh);
}

if (modus.ToString() == mode.CenterCenter.ToString()) {
// Example with 320x160: x = -160 plus the nudges, and y = 80 plus the nudges.
GetComponent<GUITexture>().pixelInset = new Rect (-endTextureWidth/2+moveRight-moveLeft+MoveAttachX, endTextureHeigh/2+moveTop-moveBottom+MoveAttachY,      
endTextureWidth, endTextureHeigh);
}

if (modus.ToString() == mode.CenterRight.ToString()) {
GetComponent<GUITexture>().pixelInset = new Rect (0+moveRight-moveLeft+MoveAttachX, endTextureHeigh/2+moveTop-moveBottom+MoveAttachY,      
endTextureWidth, endTextureHeigh);
}

if (modus.ToString() == mode.BottomLeft.ToString()) {
// Bottom modes use -height as the base y.
GetComponent<GUITexture>().pixelInset = new Rect (-endTextureWidth+moveRight-moveLeft+MoveAttachX, -endTextureHeigh+moveTop-moveBottom+MoveAttachY,      
endTextureWidth, endTextureHeigh);
}

if (modus.ToString() == mode.BottomCenter.ToString()) {
GetComponent<GUITexture>().pixelInset = new Rect (-endTextureWidth/2+moveRight-moveLeft+MoveAttachX, -endTextureHeigh+moveTop-moveBottom+MoveAttachY,      
endTextureWidth, endTextureHeigh);
}

if (modus.ToString() == mode.BottomRight.ToString()) {
GetComponent<GUITexture>().pixelInset = new Rect (0+moveRight-moveLeft+MoveAttachX, -endTextureHeigh+moveTop-moveBottom+MoveAttachY,      
endTextureWidth, endTextureHeigh);
}
}
}

[System.Serializable]
public class GuiFade
{
	public bool fadeIn, fadeOut, disableAtEnd, destroyAtEnd;
	public float fadeDuration;
}

[System.Serializable]
public class GuiAnimation
{
	public bool animateGui;
	public Texture[] textures;
	public int textureArrayEnd, lastTextureUsed;
	public float timeLastTick, timeBeforeChange;
}
