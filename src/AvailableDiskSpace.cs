/*
 * Reports the free bytes on the Android data partition through the Java StatFs API, and falls back
 * to a fixed large value when the query throws.
 */
using System;
using UnityEngine;

public class AvailableDiskSpace
{
    public AvailableDiskSpace()
    {
    }

    public static long GetAvailableDiskSpaceBytes()
    {
        long availableDiskSpace;
        try
        {
            availableDiskSpace = AvailableDiskSpace.AndroidGetDiskSpace();
        }
        catch (Exception)
        {
            // Any failure is logged and replaced by 100000000000 bytes, so callers still get a
            // number.
            Logger.ErrorCh("load", 83, new object[]
            {
                "Can't get access to the amount of free disk space remaining"
            });
            availableDiskSpace = 100000000000L;
        }
        return availableDiskSpace;
    }

    private static long AndroidGetDiskSpace()
    {
        AndroidJavaClass ajc = new AndroidJavaClass("android.os.Environment");
        AndroidJavaObject external = ajc.CallStatic<AndroidJavaObject>("getDataDirectory", new object[0]);
        string file = external.Call<string>("getAbsolutePath", new object[0]);

        AndroidJavaObject stat = new AndroidJavaObject("android.os.StatFs", new object[]
        {
            file
        });
        long blocks = stat.Call<long>("getAvailableBlocksLong", new object[0]);
        long size = stat.Call<long>("getBlockSizeLong", new object[0]);
        // Free space is available blocks times block size; for example, 1000 blocks of 4096 bytes
        // give 4,096,000 bytes.
        long availableDiskSpace = blocks * size;
        return availableDiskSpace;
    }
}
