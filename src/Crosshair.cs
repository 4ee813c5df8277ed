/*
 * Moves a crosshair sprite to a new depth by fading it out, jumping, and fading back in after a
 * hold delay. SetDist records the wanted depth and can lengthen the hold. Update fades alpha down
 * while the sprite is not yet at that depth or while input is locked (CS.lockTime above zero).
 * Once alpha reaches zero it snaps position and scale to the target depth. When depth matches and
 * no lock is active, it waits out holdTime and then fades alpha up to full.
 */
using UnityEngine;

public class Crosshair : MonoBehaviour {

    public GameObject SpriteQuad;
    
    private float currentDepth = 0f;
    private float alpha = 0f;
    
    private float targetDepth;
    
    private float fadeInTime = 0.5f;
    private float holdTime = 0.5f;
    private float fullTargetAlpha = 1f;
    
    /// <summary>
    /// Alpha moves 15 units per second, so a full fade between 0 and 1 takes about a fifteenth of a
    /// second.
    /// </summary>
    private float changeRate = 15f;
    
    [System.NonSerialized] public CrosshairTargetType target;
	
	// Update is called once per frame
	void Update () {
       if (currentDepth == targetDepth && CS.lockTime <= 0f) {
            if (alpha < fullTargetAlpha) {
                // holdTime only counts down here and is never reset, so after the first wait has
                // run out, later fade-ins start at once unless SetDist raises it again.
                holdTime -= Time.deltaTime;
                if (holdTime <= 0f) {
                    alpha += changeRate * Time.deltaTime;
                    if (alpha > fullTargetAlpha) {
                        alpha = fullTargetAlpha;
                    }
                    SpriteQuad.renderer.material.color = new Color(SpriteQuad.renderer.material.color.r, SpriteQuad.renderer.material.color.g, SpriteQuad.renderer.material.color.b, alpha);
                }
            }
        } else {
            alpha -= changeRate * Time.deltaTime;
            if (alpha <= 0f) {
                alpha = 0f;
                currentDepth = targetDepth;
                gameObject.transform.localPosition = new Vector3(0f, 0f, targetDepth);
                // Scale equals depth, so a crosshair at depth 2 is twice the size of one at depth
                // 1.
                gameObject.transform.localScale = Vector3.one * targetDepth;
            }
            SpriteQuad.renderer.material.color = new Color(SpriteQuad.renderer.material.color.r, SpriteQuad.renderer.material.color.g, SpriteQuad.renderer.material.color.b, alpha);
        }        
	}

    public void SetDist (float zdepth, float hold, CrosshairTargetType newTarget) {
        // A call with the same depth is ignored entirely, including its target type.
        if (targetDepth != zdepth) {
            targetDepth = zdepth;
            // The hold can only be lengthened here; a shorter hold never cuts a pending wait
            // short.
            if (hold > holdTime) {
                holdTime = hold;
            }
            target = newTarget;
        }
    }
}
