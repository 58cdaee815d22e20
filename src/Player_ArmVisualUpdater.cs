/*
 * Makes each mesh arm follow a separate positioner rig in LateUpdate. The mesh parent copies the
 * positioner parent's pose. The shoulder's up axis turns toward the positioner elbow, and the
 * elbow's up axis toward the positioner hand, both eased over a few frames.
 */
using UnityEngine;

public class Player_ArmVisualUpdater : MonoBehaviour
{
    [System.Serializable]
    private class TransformMatcher
    {
        public Transform MeshParent;
        public Transform MeshShoulder;
        public Transform MeshElbow;

        public Transform PositionerParent;
        public Transform PositionerElbow;
        public Transform PositionerHand;

        public int directionMultiplier = 1;

        public void Follow()
        {
            MeshParent.SetPositionAndRotation(PositionerParent.position, PositionerParent.rotation);
            Vector3 dir;

            dir = PositionerElbow.position - PositionerParent.position;
            dir.Normalize();
            Vector3 lastDir = MeshShoulder.up;
            // Keeps 2^(-15·dt) of the old direction. At 60 fps that is about 0.84, so each frame
            // moves about 16% toward the target, and the exponent scales with dt so the easing is
            // about the same at any frame rate.
            MeshShoulder.up = Vector3.Slerp(dir, lastDir, Mathf.Pow(2f, -15f * Time.deltaTime));


            // Aims from the mesh elbow, which the shoulder rotation above has just moved, rather
            // than from the positioner elbow.
            dir = PositionerHand.position - MeshElbow.position;
            dir.Normalize();

            lastDir = MeshElbow.up;

            lastDir = Vector3.Slerp(dir, lastDir, Mathf.Pow(2f, -15f * Time.deltaTime));

            
            MeshElbow.up = lastDir;
        }
    }
    [SerializeField]
    private TransformMatcher[] matchTransforms;

    void LateUpdate()
    {
        for (int i = 0, n = matchTransforms.Length; i < n; i++)
        {
            matchTransforms[i].Follow();
        }
    }
}
