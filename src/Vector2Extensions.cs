/*
 * Converts 2D vectors to angles in degrees and classifies stick input into four directions. Each
 * direction accepts an open window of plus or minus 入力角度 around its axis, after a dead zone.
 */
using System;
using UnityEngine;

public static class Vector2Extensions {

	/// <summary>
	/// Atan2(y, x) gives degrees from -180 to 180, counterclockwise from +x. For example, (0, 1)
	/// gives 90.
	/// </summary>
	public static float ToAngle(this Vector2 self)
	{
		return Mathf.Atan2(self.y, self.x) * Mathf.Rad2Deg;
	}

    public static bool UpCheck(this Vector2 self, float 入力角度 = 30f)
    {
        //スティックを入れてないとき
        if (Math.Abs(self.x) < 0.1f && Math.Abs(self.y) < 0.1f)
        {
            // A vector such as (0.05, -0.08), with both components under 0.1, counts as no input.
            return false;
        }

        //スティックの入力角度
        double rad = N_Vecter2.GetRad(Vector2.zero, self) * 180 / Math.PI;

        // The radian result of GetRad is turned into degrees. With the default 30, Up accepts
        // angles strictly between 60 and 120.
        if (rad > 90 - 入力角度 && rad < 90 + 入力角度)
        {
            return true;
        }

        return false;
    }

    public static bool RightCheck(this Vector2 self, float 入力角度 = 30f)
    {
        //スティックを入れてないとき
        if (Math.Abs(self.x) < 0.1f && Math.Abs(self.y) < 0.1f)
        {
            return false;
        }

        //スティックの入力角度
        double rad = N_Vecter2.GetRad(Vector2.zero, self) * 180 / Math.PI;

        // With the default, Right accepts angles strictly between -30 and 30.
        if (rad > 0 - 入力角度 && rad < 0 + 入力角度)
        {
            return true;
        }

        return false;
    }

    public static bool DownCheck(this Vector2 self, float 入力角度 = 30f)
    {
        //スティックを入れてないとき
        if (Math.Abs(self.x) < 0.1f && Math.Abs(self.y) < 0.1f)
        {
            return false;
        }

        //スティックの入力角度
        double rad = N_Vecter2.GetRad(Vector2.zero, self) * 180 / Math.PI;

        // With the default, Down accepts angles strictly between -120 and -60.
        if (rad > -90 - 入力角度 && rad < -90 + 入力角度)
        {
            return true;
        }

        return false;
    }

    public static bool LeftCheck(this Vector2 self, float 入力角度 = 30f)
    {
        //スティックを入れてないとき
        if (Math.Abs(self.x) < 0.1f && Math.Abs(self.y) < 0.1f)
        {
            return false;
        }

        //スティックの入力角度
        double rad = N_Vecter2.GetRad(Vector2.zero, self) * 180 / Math.PI;

        // The Left window straddles the ±180 seam, so two ranges are joined with OR. With the
        // default, angles above 150 or below -150 pass. Windows wider than 45 overlap, so one
        // vector can pass two checks.
        if (rad > 180 - 入力角度 || rad < -180 + 入力角度)
        {
            return true;
        }

        return false;
    }
}
