/*
 * Generates points along Bézier curves. CubicBezierCurve samples one four-point cubic, and
 * CubicBezierCurveSet chains several cubics by passing shared endpoints and mirrored handles to
 * it. Bezier2D and BezierPoint2D evaluate a curve of any number of control points in the XY plane
 * by summing Bernstein weights, which are built from binomial coefficients over float factorials.
 * The cubic samplers stop short of t = 1, while Bezier2D includes both ends.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System;

namespace GaldeRex
{
    public static class BezierCurve
    {
        public static Vector3[] CubicBezierCurve(Vector3 _p0, Vector3 _p1, Vector3 _p2, Vector3 _p3, int _precision)
        {
            // Holds exactly _precision samples at t = i / _precision, so t never reaches 1 and _p3
            // itself is not in the result; with 4, t runs 0, 0.25, 0.5, 0.75.
            Vector3[] bezier = new Vector3[_precision];

            float  t = 0;
            float dt = 1f / _precision;
            for (int i = 0; i < _precision; i++)
            {
                float t_square = Mathf.Pow(t, 2);
                float   t_cube = Mathf.Pow(t, 3);

                // Expanded cubic Bernstein form: 3(t - 2t² + t³) equals 3t(1-t)² and 3(t² - t³)
                // equals 3t²(1-t), so at t = 0 the point is exactly _p0.
                Vector3 curve_point = Mathf.Pow(1 - t, 3) * _p0
                                   + 3f * (t - 2 * t_square + t_cube) * _p1
                                   + 3f * (t_square - t_cube) * _p2
                                   + t_cube * _p3;
                bezier[i] = curve_point;

                t += dt;
            }

            return bezier;
        }

        public static List<Vector3> CubicBezierCurveSet(List<Vector3> _points, int _precision_per_segment)
        {
            // Accepts 4, 6, 8 and so on; an odd count or fewer than four throws.
            if (_points.Count % 2 != 0 || _points.Count < 4)
            {
                throw new ArgumentException("Must have a even and >4 number of points for the cubic bezier curve set to work!");
            }

            List<Vector3> bezier = CubicBezierCurve(_points[0], _points[1], _points[2], _points[3], _precision_per_segment).ToList();

            // Each further segment consumes two new points; with 6 points only p = 3 runs, giving
            // segments (0,1,2,3) and (3, handle, 4, 5), and the result holds segment count times
            // _precision_per_segment points.
            for (int p = 3; p + 2 < _points.Count; p += 2)
            {
                // Reflects the previous control point through the shared endpoint (2·p[p] -
                // p[p-1]) so the tangent carries straight across the joint; p[2] = (1,1) and p[3]
                // = (2,1) give handle (3,1).
                Vector3 handle = _points[p] + (_points[p] - _points[p - 1]);
                bezier.addRange(CubicBezierCurve(_points[p], handle, _points[p + 1], _points[p + 2], _precision_per_segment));
            }

            return bezier;
        }

        public static Vector3[] Bezier2D(int _precision, params Vector3[] _points) => _points.ToList().Bezier2D(_precision);

        public static Vector3[] Bezier2D(this List<Vector3> _initial_points, int _precision)
        {
            int points_count = _initial_points.Count;
            Vector3[] interpolated_points = new Vector3[_precision];
            float t = 0;
            // Dividing by _precision - 1 puts the last sample on t = 1; for 5 samples t is 0,
            // 0.25, 0.5, 0.75, 1.
            float dt = 1f / (_precision - 1);

            for (int p = 0; p < _precision; p++)
            {

                // Repeated float addition can leave t just under 1 on the final sample; snapping
                // it makes the curve end exactly on the last control point.
                if (1 - t < 5e-06)
                {
                    t = 1;
                }

                // Only x and y are summed, so each returned Vector3 has z = 0.
                Vector2 cur_point = new Vector2(0, 0);
                for(int q = 0; q < points_count; q++)
                {
                    float bernstein = Bernstein(points_count - 1, q, t);
                    cur_point.x += bernstein * _initial_points[q].x;
                    cur_point.y += bernstein * _initial_points[q].y;
                }

                t += dt;
                interpolated_points[p] = cur_point;
            }
            return interpolated_points;
        }

        public static Vector3 BezierPoint2D(this List<Vector3> _initial_points, float _t)
        {
            int points_count = _initial_points.Count;

            Vector2 cur_point = new Vector2(0, 0);
            for (int q = 0; q < points_count; q++)
            {
                float bernstein = Bernstein(points_count - 1, q, _t);
                cur_point.x += bernstein * _initial_points[q].x;
                cur_point.y += bernstein * _initial_points[q].y;
            }

            return cur_point;
        }


        /// <summary>
        /// Weight of control point i at t for degree n is C(n,i)·t^i·(1-t)^(n-i); for n = 2, i = 1,
        /// t = 0.5 it is 2·0.5·0.5 = 0.5.
        /// </summary>
        private static float Bernstein(int n, int i, float t) => Binomial(n, i) * Mathf.Pow(t, i) * Mathf.Pow(1 - t, n - i);
        /// <summary>
        /// Float factorials pass the float range after 34!, so with 36 or more control points this
        /// becomes infinity over infinity, which is NaN.
        /// </summary>
        private static float Binomial(int n, int i) => GetFactorials(n) / (GetFactorials(i) * GetFactorials(n - i));

        private static float GetFactorials(int n) => CalculateFactorial(n);

        private static float CalculateFactorial(int n)
        {
            // Returns 1 for 0, 1 and any negative n.
            if (n < 2)
            {
                return 1;
            }
            float result = n;
            int factor = n - 1;
            while (factor > 1)
            {
                result *= factor;
                factor--;
            }
            return result;
        }
    }
}
