/*
 * Makes a visual match the local size of a bounding box, either through onResize or on forced
 * validation. If bboxSprite is set, its scale goes back to one and its size takes the box size,
 * which suits the tiled draw mode. Otherwise the first SpriteRenderer under visual, including
 * inactive ones, has its local scale set instead. The ignore flags keep an axis unchanged: with a
 * 4 by 2 box and ignoreY, only x becomes 4.
 */
using UnityEngine;

/// <summary>
/// je ne pense plus avoir besoin de ce comp
/// </summary>
public class VisualResizer : TiniesAtom, iBoundingBoxHandler {
    public BoundingBoxBounds bbox;
    public Transform visual;

    [Tooltip("pour les sprite qui utilisent les width/height en drawmode : tiled")]
    public SpriteRenderer bboxSprite;
    [Header("ignore")]
    public bool ignoreX;
    public bool ignoreY;

    protected override bool isGuide() { return true; }



    protected override void validateInstance(bool force = false) {
        base.validateInstance(force);
        // Resizes only on forced validation, so normal validation passes leave hand-tuned sizes
        // alone.
        if (force) onResize();
    }

    public void onResize() {
        resizeSymbol();
    }

    protected virtual void resizeSymbol() {
        if (bbox == null) return;
        if (visual == null) return;

        if (bboxSprite != null) {
            // Scale is reset so the sprite size alone decides the shown size, without a leftover
            // scale multiplying it.
            bboxSprite.transform.localScale = Vector3.one;

            var s = bboxSprite.size;
            if (!ignoreX) s.x = bbox.bbLocal.size.x;
            if (!ignoreY) s.y = bbox.bbLocal.size.y;

            bboxSprite.size = s;
            return;
        }

        var spr= visual.GetComponentInChildren<SpriteRenderer>(true);
        if (spr != null) {
            var s = spr.transform.localScale;
            if (!ignoreX) s.x = bbox.bbLocal.size.x;
            if (!ignoreY) s.y = bbox.bbLocal.size.y;
            spr.transform.localScale = s;
            return;
        }

    }

}
