/*
 * Runs in edit mode as well as play mode. In each LateUpdate it eases the camera toward a target
 * transform and points the camera at it, using one of three FollowMode styles. SetTarget assigns
 * the target and records the starting x and height used by the fixed mode. LateUpdate does nothing
 * until a target exists. OnEnable turns on depth texture rendering for the main camera.
 */
using UnityEngine;

namespace LegendaryKart {
    /// <summary>
    /// 摄像机跟随控制
    /// </summary>
    [ExecuteInEditMode]
    public class CamFollow : MonoBehaviour
    {
        [SerializeField]
        private Transform target;
        [SerializeField]
        //直接展示出来 不封装属性了
        private Vector3 offset = Vector3.up + Vector3.back;
        public float dampTrace = 5f;
        [SerializeField]
        private FollowMode followMode;

        //传给我赛车本体的transform，赛车本体由另一个类获取
        //初始的时候让摄像机能锁定到赛车车屁股后边
        public void SetTarget(Transform target, Vector3 offset, FollowMode followMode)
        {
            this.target = target;
            this.offset = offset;
            this.followMode = followMode;
            // Snapping directly to the offset position avoids a lerp sweep from wherever the
            // camera started.
            transform.position = target.position + offset;
            transform.LookAt(target);
            initPosX = transform.position.x;
            initPosY = target.position.y + offset.y;
        }

        private float initPosX;
        private float initPosY;

        private void OnEnable()
        {
            // The |= adds depth rendering and keeps any depth texture flags that are already set.
            Camera.main.depthTextureMode |= DepthTextureMode.Depth;
        }

        private void LateUpdate()
        {
            if (target == null)
                return;
            switch (followMode)
            {
                case FollowMode.Default:
                    DefaultFollow();
                    break;
                case FollowMode.Follow_View:
                    ViewFollow();
                    break;
                case FollowMode.Follow_Fixed:
                    FixedFollow();
                    break;
            }
        }

        private void DefaultFollow()
        {
            // Each frame covers dampTrace * deltaTime of the remaining gap; for example, 5 * 0.02
            // moves the camera 10% closer, which gives an eased approach.
            transform.position = Vector3.Lerp
            (transform.position, target.position + offset,
                dampTrace * Time.deltaTime);
            transform.LookAt(target);
        }

        private void ViewFollow()
        {
            // TransformVector rotates and scales the offset by the target's transform, so the
            // camera keeps its place relative to the car as the car turns.
            transform.position = Vector3.Lerp
(transform.position, target.position + target.TransformVector(offset),
                dampTrace * Time.deltaTime);
            transform.LookAt(target);
        }

        private void FixedFollow()
        {
            Vector3 followPos = target.position + offset;
            // Fixed mode follows only along z: x and y stay at the values recorded in SetTarget,
            // and the look point sits at that x at ground height 0.
            followPos.x = initPosX;
            followPos.y = initPosY;

            Vector3 lookPos = target.position;
            lookPos.x = initPosX;
            lookPos.y = 0;

            transform.position = Vector3.Lerp
                (transform.position, followPos,
                    dampTrace * Time.deltaTime);
            transform.LookAt(lookPos);
        }
    }
}
