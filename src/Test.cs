/*
 * Writes a table of a function's results to Assets/Test: a header of both type names, then one
 * input and output line per list element. On Start it tabulates horizontal field of view for a 90
 * degree vertical FOV across aspect ratios.
 */
using System.Collections.Generic;
using UnityEngine;
using System.IO;
using System;

public class Test : MonoBehaviour
{
    static string Path(string fileName) => "Assets/Test/"+fileName;

    public static void RunTest<T,U>(List<T> ts, Mare<T,U> func, string fileName= "Test")
    {
        if (ts == null || func == null)
        {
            Debug.Log("test parameters invalid");
            return;
        }
        string res = "";
        res += $"{typeof(T)} | {typeof(U)}\n";

        Debug.Log(ts.Count);

        foreach (T t in ts)
            res += $"{t}  |  {func(t)}\n";

        File.WriteAllText(Path(fileName + ".txt"), res);
    }

    public delegate U Mare<T,U>(T t);

    private void Start()
    {
        TestCameraFOVs();
    }

    void TestCameraFOVs()
    {
        List<float> aspects = new();
        // Float steps from 0.1 upward by 0.1 while below 2, about 19 aspects.
        for (float f = 0.1f; f < 2; f += 0.1f)
        {
            aspects.Add(f);
        }
        RunTest(aspects, (x) => Camera.VerticalToHorizontalFieldOfView(90, x), "FOVS");
    }
}
