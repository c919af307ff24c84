/*
 * Static helpers shared by the game. They provide an ease-in-out curve used for the menu tweens, a
 * clock in milliseconds, a DB class that stores typed values in PlayerPrefs under prefixed keys
 * with a suffix per type, and small transform geometry tests. Every DB getter writes its default
 * value when the key is missing, so the default is stored from then on.
 */
using UnityEngine;
using System;
using System.IO;

public class MyTools
{

    public static AnimationCurve ANIMATIONCURVE_EASE_IN_OUT = AnimationCurve.EaseInOut(0, 0, 1, 1);

    /// <summary>
    /// Scans the entries at the file-system root and returns the full name of the last one with the
    /// Temporary attribute, or an empty string if none has it.
    /// </summary>
    private static string GetSDCardPath()
    {
        string path = string.Empty;
        DirectoryInfo root = new DirectoryInfo(@"\");
        FileSystemInfo[] folders = root.GetFileSystemInfos();
        for (int i = 0; i < folders.Length; i++)
        {
            if ((folders[i].Attributes & FileAttributes.Temporary) == FileAttributes.Temporary)
            {
                path = folders[i].FullName;
            }
        }
        return path;
    }

    /// <summary>
    /// Milliseconds between the local-time conversion of 1970-01-01 and DateTime.Now, rounded half
    /// away from zero.
    /// </summary>
    public static long NowTime()
    {
        DateTime startTime = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1, 0, 0, 0, 0));
        DateTime nowTime = DateTime.Now;
        return (long)Math.Round((nowTime - startTime).TotalMilliseconds, MidpointRounding.AwayFromZero);
    }

    public class DB
    {
        /// <summary>
        /// Prefix added to every DB key, so these entries are kept apart from other PlayerPrefs
        /// keys.
        /// </summary>
        private const string DB_NAME = "Coin Pusher";
        private const string BOOLFLAG = "BOF";
        private const string BYTEFLAG = "BYF";
        private const string SHORTFLAG = "SF";
        private const string CHARFLAG = "CF";
        private const string LONGFLAG0 = "LF1";
        private const string LONGFLAG1 = "LF2";



        public static bool isMusicOn = true;
        public static bool isSoundOn = true;

        public static void SetBool(string key, bool value)
        {
            // PlayerPrefs has no bool type, so true is stored as 1 and false as 0, and GetBool
            // treats only 1 as true.
            PlayerPrefs.SetInt(DB_NAME + key + BOOLFLAG, value ? 1 : 0);
        }

        public static bool GetBool(string key, bool default_value)
        {
            if (!PlayerPrefs.HasKey(DB_NAME + key + BOOLFLAG))
            {
                SetBool(key, default_value);
            }
            int default_int = default_value ? 1 : 0;
            return PlayerPrefs.GetInt(DB_NAME + key + BOOLFLAG, default_int) == 1;
        }

        //byte ---1 byte
        public static void SetByte(string key, byte value)
        {
            // Stored as an int, and GetByte casts it back to byte; the short and char pairs below
            // work the same way.
            PlayerPrefs.SetInt(DB_NAME + key + BYTEFLAG, value);
        }

        public static byte GetByte(string key, byte default_value)
        {
            if (!PlayerPrefs.HasKey(DB_NAME + key + BYTEFLAG))
            {
                SetByte(key, default_value);
            }
            return (byte)PlayerPrefs.GetInt(DB_NAME + key + BYTEFLAG, default_value);
        }

        //short 2 bytes
        public static void SetShort(string key, short value)
        {
            PlayerPrefs.SetInt(DB_NAME + key + SHORTFLAG, value);
        }

        public static short GetShort(string key, short default_value)
        {
            if (!PlayerPrefs.HasKey(DB_NAME + key + SHORTFLAG))
            {
                SetShort(key, default_value);
            }
            return (short)PlayerPrefs.GetInt(DB_NAME + key + SHORTFLAG, default_value);
        }

        //char 2 bytes
        public static void SetChar(string key, char value)
        {
            PlayerPrefs.SetInt(DB_NAME + key + CHARFLAG, value);
        }

        public static char GetChar(string key, char default_value)
        {
            if (!PlayerPrefs.HasKey(DB_NAME + key + CHARFLAG))
            {
                SetChar(key, default_value);
            }
            return (char)PlayerPrefs.GetInt(DB_NAME + key + CHARFLAG, default_value);
        }

        //int 4 bytes
        public static void SetInt(string key, int value)
        {
            // Int and float use the bare prefixed key with no type suffix, so an int and a float
            // saved under the same name share one PlayerPrefs key.
            PlayerPrefs.SetInt(DB_NAME + key, value);
        }

        public static int GetInt(string key, int default_value)
        {
            if (!PlayerPrefs.HasKey(DB_NAME + key))
            {
                SetInt(key, default_value);
            }
            return PlayerPrefs.GetInt(DB_NAME + key, default_value);
        }

        //float 4 bytes
        public static void SetFloat(string key, float value)
        {
            PlayerPrefs.SetFloat(DB_NAME + key, value);
        }

        public static float GetFloat(string key, float default_value)
        {
            if (!PlayerPrefs.HasKey(DB_NAME + key))
            {
                SetFloat(key, default_value);
            }
            return PlayerPrefs.GetFloat(DB_NAME + key, default_value);
        }

        //long 8 bytes
        public static void SetLong(string key, long value)
        {
            // Splits the 64-bit value into two int halves under the two suffixes. For example,
            // 0x100000002 stores 2 as the low half and 1 as the high half.
            int v0 = (int)(value & 0xFFFFFFFF);
            int v1 = (int)((value >> 32) & 0xFFFFFFFF);
            PlayerPrefs.SetInt(DB_NAME + key + LONGFLAG0, v0);
            PlayerPrefs.SetInt(DB_NAME + key + LONGFLAG1, v1);
        }

        public static long GetLong(string key, long default_value)
        {
            if (!PlayerPrefs.HasKey(DB_NAME + key + LONGFLAG0) || !PlayerPrefs.HasKey(DB_NAME + key + LONGFLAG1))
            {
                SetLong(key, default_value);
            }

            int default_v0 = (int)(default_value & 0xFFFFFFFF);
            int default_v1 = (int)((default_value >> 32) & 0xFFFFFFFF);
            // The low half is masked after widening, so a stored -1 becomes 0xFFFFFFFF instead of
            // sign-extending into the high bits before the halves are combined.
            long v0 = ((long)PlayerPrefs.GetInt(DB_NAME + key + LONGFLAG0, default_v0)) & 0xFFFFFFFF;
            long v1 = PlayerPrefs.GetInt(DB_NAME + key + LONGFLAG1, default_v1);

            // The high half is shifted into the top 32 bits and combined with the low half. With 1
            // and 2 this rebuilds 0x100000002.
            return (v1 << 32) | (v0 & 0xFFFFFFFF);
        }

        //PlayerPrefs
        public static void Save()
        {
            PlayerPrefs.Save();
        }

        public static void DeleteAll()
        {
            PlayerPrefs.DeleteAll();
        }
    }

    /// <summary>
    /// True when other lies on the positive side of the plane through me whose normal is me.right,
    /// meaning to my right.
    /// </summary>
    public static bool AtMyRight(Transform me, Transform other)
    {
        if (me == null || other == null)
        {
            return false;
        }

        Plane plane = new Plane(me.right, me.position);
        return plane.GetSide(other.position);
    }

    //正向为1，反向为-1，其他值为角度cos值
    public static float AtMyForward(Transform me, Transform other)
    {
        if (me == null || other == null)
        {
            // -2 lies outside the cosine range of -1 to 1, so callers can tell a missing transform
            // apart from any real angle.
            return -2;
        }
        Vector3 forward = me.TransformDirection(Vector3.forward);
        Vector3 toOther = other.position - me.position;
        // TransformDirection is not affected by scale, so l1 is 1 and the result is the cosine of
        // the angle between forward and the direction to other.
        float l1 = Vector3.Distance(forward, Vector3.zero);
        float l2 = Vector3.Distance(toOther, Vector3.zero);
        float d = Vector3.Dot(forward, toOther);
        return d / (l1 * l2); 
    }

    public static void TurnForwardTo(Transform me, Transform target)
    {
        if (me == null || target == null)
        {
            return;
        } 
        // The height difference is dropped, so the transform turns only around the vertical axis
        // and stays upright.
        me.forward = new Vector3(target.position.x - me.position.x, 0, target.position.z - me.position.z) ;
    }
}
