/*
 * Extends ScrollRect with public drag state. isDragging is true between drag begin and end, and
 * each drag start clears isSnapping and records the normalized position the drag began from.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Telvanex
{
    public class CandyScrollRect : ScrollRect
    {
        public bool                 isDragging;
        public bool                 isSnapping;
        
        public Vector2              positionBeforeDragging;
        
        public override void OnBeginDrag(PointerEventData eventData)
        {
            base.OnBeginDrag(eventData);
            isDragging = true;
            isSnapping = false;
            positionBeforeDragging = normalizedPosition;
        }

        public override void OnEndDrag(PointerEventData eventData)
        {
            base.OnEndDrag(eventData);
            isDragging = false;
        }
    }
}
