/*
 * Fills the card's collection sockets in order as items are collected. Each call puts the sprite
 * into the next free socket and makes it fully opaque. It then moves the socket from the collected
 * cell's on-screen position to its resting place along a bounce-eased curve. Calls made after
 * every socket is full are ignored.
 */
using UnityEngine;
using Velrilix.Library.Animation;
using UnityEngine.UI;

namespace BingoPopGame
{
    public class CollectionSocketView : MonoBehaviour
    {
        public Image[] m_socketObjects;
        int m_totalSocketted;

        public void SocketObject(Sprite image, CardCellView cell)
        {
            if (m_totalSocketted >= m_socketObjects.Length)
            {
                return;
            }
            m_socketObjects[m_totalSocketted].sprite = image;
            m_socketObjects[m_totalSocketted].color = Color.white;

            // A null camera converts positions as for a screen-space overlay canvas. The socket's
            // parent rect is the space in which the start point is measured.
            Vector2 screenPoint = RectTransformUtility.WorldToScreenPoint(null, cell.transform.position);
            Vector2 canvasPoint;
            RectTransformUtility.ScreenPointToLocalPointInRectangle(m_socketObjects[m_totalSocketted].transform.parent.gameObject.GetRectTransform(), screenPoint, null, out canvasPoint);
            // The control point sits at the parent's origin x and at the start y, so the socket
            // travels sideways first and then drops into place.
            VelrilixAnim.Get().TranslatePathBezier(m_socketObjects[m_totalSocketted].gameObject, canvasPoint, Vector3.zero + Vector3.up * canvasPoint.y, Vector3.zero, 1, null, 0, VelrilixAnimEaseType.BounceOut);
            VelrilixAnim.Get().Scale(m_socketObjects[m_totalSocketted].gameObject, Vector3.one * 0.8f, Vector3.one, 1, null, 0, VelrilixAnimEaseType.EaseOutCubic);
            m_totalSocketted++;
        }
    }
}
