/*
 * Builds rotations that point an object's local x axis along a direction in the XY plane, facing
 * +z, or a flipped version facing -z. Point-pair overloads reduce to a normalized direction and
 * call the single-vector forms, and Vector2 inputs get z = 0.
 */
using UnityEngine;

namespace GaldeRex.Quaternions
{
    public static class QuaternionLibrary 
    {


        public static Quaternion lookRotation2D(this Vector2 _center, Vector2 _target)
         => lookRotation2D(new Vector3(_center.x, _center.y, 0), new Vector3(_target.x, _target.y));

        public static Quaternion lookRotation2DInverse(this Vector2 _center, Vector2 _target)
         => lookRotation2DInverse(new Vector3(_center.x, _center.y, 0), new Vector3(_target.x, _target.y));

        public static Quaternion lookRotation2D(this Vector3 _center, Vector3 _target)
            => lookRotation2D((_target - _center).normalized);

        public static Quaternion lookRotation2DInverse(this Vector3 _center, Vector3 _target)
            => lookRotation2DInverse((_target - _center).normalized);



        public static Quaternion lookRotation2D(this Vector3 _aim)
        {
            // Turning the aim 90° about z gives the up axis; with forward +z, local x then lies
            // along the aim, so aim (1,0,0) yields the identity rotation.
            Vector3 up = Quaternion.Euler(0, 0, 90) * _aim;
            return Quaternion.LookRotation(Vector3.forward, up);
        }

        public static Quaternion lookRotation2DInverse(this Vector3 _aim)
        {
            Vector3 up = Quaternion.Euler(0, 0, 90) * _aim;
            // Facing -z flips local x to point opposite the aim while local y stays the same.
            return Quaternion.LookRotation(Vector3.back, up);
        }
    }
}
