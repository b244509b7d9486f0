/*
 * Pages a ScrollRect horizontally between evenly spaced positions, one per child of its content.
 * Swipes, snapping on release and button clicks all go through ScrollToIndex. It records the
 * index, calls the shared home-button delegate, and then either sets the scrollbar at once or
 * stores a target that Update eases toward with SmoothDamp. Positions are recomputed from the
 * content's child count on each call, so children added or removed at runtime are picked up.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using FruitGarden;

namespace FruitGarden
{
    public class SliderControl : MonoBehaviour
    {
        public Scrollbar m_Scrollbar;
        public ScrollRect m_ScrollRect;

        [SerializeField]
        float MOVE_SPEED            = 1.5f;
        [SerializeField]
        float SMOOTH_TIME           = 0.2f;

        [SerializeField]
        int   m_DefaultIndex        = 1;
        [SerializeField]
        float m_DragMinDistance     = 0.5f;

        private float mTargetValue;
        private bool  mNeedMove;
        private float mMoveSpeed;
        private int   mButtonCount;

        private int   currentIndex;

        private Vector3 downPosition = Vector3.zero;
        private Vector3 upPosition   = Vector3.zero;

        public void OnPointerDown() {
            // Stops any easing in progress so that Update does not fight the user's drag.
            mNeedMove = false;
            downPosition = Input.mousePosition;
        }

        public void Start() {
            // Only this script moves the scrollbar, and the first page is shown without easing.
            m_Scrollbar.interactable = false;
            ScrollToIndex(m_DefaultIndex, true);
        }

        public void OnPointerUp() {
            upPosition = Input.mousePosition;
            Vector3 delta = upPosition - downPosition;
            // A swipe must be mostly horizontal and at least m_DragMinDistance pixels long. A
            // leftward swipe goes to the next page, a rightward one to the previous page.
            if (Mathf.Abs(delta.x) >= Mathf.Abs(delta.y) && Mathf.Abs(delta.x) >= m_DragMinDistance) {
                if (upPosition.x < downPosition.x && currentIndex < mButtonCount - 1) {
                    ScrollToIndex(currentIndex + 1);
                    return;
                } else if (upPosition.x > downPosition.x && currentIndex > 0) {
                    ScrollToIndex(currentIndex - 1);
                    return;
                }
            }

            // This is not a swipe, so the view snaps to the page nearest the released position.
            // With 3 children, scale is 0.5 and halfScale is 0.25. A value of 0.6 fails the 0.25
            // check and passes the 0.75 check, and FloorToInt(0.75 / 0.5) gives page 1.
            mButtonCount = m_ScrollRect.content.childCount;
            float scale = 1.0f / (mButtonCount - 1);
            float halfScale = 1.0f / ((mButtonCount - 1) * 2);

            float tvalue = halfScale;
            while (tvalue <= 1f + halfScale) {
                if (m_Scrollbar.value <= tvalue) {
                    mTargetValue = tvalue - halfScale;
                    break;
                }
                tvalue += scale;
            }

            ScrollToIndex(Mathf.FloorToInt(tvalue / scale));
            // Clears SmoothDamp's velocity so the new ease starts from rest.
            mMoveSpeed = 0;
        }

        public void OnButtonClick(int value) {
            Debug.Log("Button Click:" + value);
            ScrollToIndex(value);
        }

        private void Update() {
            if (mNeedMove) {
                // Once within 0.01 of the target, the value is set exactly and easing ends.
                if (Mathf.Abs(m_Scrollbar.value - mTargetValue) < 0.01f) {
                    m_Scrollbar.value = mTargetValue;
                    mNeedMove = false;
                    return;
                }
                m_Scrollbar.value = Mathf.SmoothDamp(m_Scrollbar.value, mTargetValue, ref mMoveSpeed, SMOOTH_TIME);
            }
        }

        public void ScrollToDefaultIndex() {
            ScrollToIndex(m_DefaultIndex);
        }

        public void ScrollToIndex(int index, bool immediate = false) {
            float targetValue = GetTargetValue(index);
            currentIndex = index;

            // Installs a handler that does nothing if none is set, so the call below never runs on
            // a null delegate.
            if (GlobalDelegate.OnHomeButtonSelect == null)
                GlobalDelegate.OnHomeButtonSelect = new GlobalDelegate.HomeButtonSelect(OnHomeButtonSelect);
            GlobalDelegate.OnHomeButtonSelect(null, currentIndex);

            if (immediate) {
                m_Scrollbar.value = targetValue;
                return;
            }

            mTargetValue = targetValue;
            mNeedMove = true;
        }

        public void OnHomeButtonSelect(Button button, int index)
        {
        }

        public float GetTargetValue(int index) {
            mButtonCount = m_ScrollRect.content.childCount;
            float interval = 1.0f / (mButtonCount - 1);
            // Pages are spaced 1/(count-1) apart. With 5 children, index 2 gives 0.5, and indices
            // out of range are clamped to 0 or 1.
            return Mathf.Clamp01(index * interval);
        }

    }

}
