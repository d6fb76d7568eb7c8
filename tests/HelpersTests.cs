/*
 * Checks that saved values reach an encrypted save file and a second copy through a scheduled
 * background job, that a corrupt backup is caught up from a plain file holding more experience,
 * and that a custom map written by CustomMapParser parses back to the same objects. The two save
 * tests go through FileManager's static state. The first drives the scheduler with RunFrame and
 * then polls the decrypted save from the test thread under FileManager.fileLock. The second runs
 * the program in its own folder and checks its output and the save it leaves behind.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The jobs that rest on the helpers: the save written through ThreadedJob and the .crm map
    /// round trip.
    /// </summary>
    public class HelpersTests
    {
        [Fact]
        public void WritebackSchedulerWritesSaveThroughThreadedJob()
        {
            // The random eight-character marker makes the expected entry unique to this run, so a
            // save left by an earlier run cannot pass the check.
            string marker = "helpers-test-" + Guid.NewGuid().ToString("N").Substring(0, 8);
            FileManager.SetValue("helpers-test-marker", marker);
            // A string value keeps its underscores.
            FileManager.SetValue("helpers-test-name", "with_underscore");
            // This reads back the in-memory value before any write; the save format itself uses
            // underscores as separators, as in "_S_".
            Assert.Equal("with_underscore", FileManager.GetValue("helpers-test-name"));

            new GameObject("WritebackScheduler").AddComponent<WritebackScheduler>();
            // One frame to start it, one past its 4 s period to write.
            StandInHost.RunFrame(0.02f);
            // The 5 s frame passes the 4 s period in a single step.
            StandInHost.RunFrame(5f);

            // The job writes on its own thread: wait for the save to hold the new value.
            string expected = "helpers-test-marker_S_" + marker;
            Stopwatch watch = Stopwatch.StartNew();
            string plain = "";
            while (watch.Elapsed.TotalSeconds < 10)
            {
                try
                {
                    // Holding the same lock the save code uses keeps this read from overlapping a
                    // write in progress.
                    lock (FileManager.fileLock)
                    {
                        // An IOException here is swallowed, and the loop retries every 50 ms for
                        // up to 10 s.
                        plain = StringCipher.Decrypt(File.ReadAllText(FileManager.filePath), FileManager.pp0 + StringCipher.pp1);
                    }
                }
                catch (IOException)
                {
                }
                if (plain.Contains(expected))
                {
                    break;
                }
                Thread.Sleep(50);
            }
            // After a timeout, plain holds the last text decrypted, or "" if every read failed.
            Assert.Contains(expected, plain);

            // The second copy goes into Application.persistentDataPath.
            string copy = Path.Combine(Application.persistentDataPath, "inv.dat");
            Assert.True(File.Exists(copy), "no save copy at " + copy);
            Assert.Contains(expected, StringCipher.Decrypt(File.ReadAllText(copy), FileManager.pp0 + StringCipher.pp1));
        }

        /// <summary>
        /// A save behind a backup that fails to decrypt is caught up from the plain file, which
        /// holds more experience, and the program goes on with it.
        /// </summary>
        [Fact]
        public void CorruptBackupCatchesUpFromPlainFile()
        {
            string folder = Path.Combine(TestGame.DataPath, "plain-catch-up");
            Directory.CreateDirectory(Path.Combine(folder, "data"));
            Directory.CreateDirectory(Path.Combine(folder, ".local", "share", "StandInGame"));
            // The encrypted save holds experience 10, the backup is not ciphertext at all, and the
            // plain file holds 500; the program must end up with 500.
            File.WriteAllText(Path.Combine(folder, "data", "inv.dat"), StringCipher.Encrypt("experience_I_10|", FileManager.pp0 + StringCipher.pp1));
            File.WriteAllText(Path.Combine(folder, ".local", "share", "StandInGame", "inv.dat"), "not a save");
            File.WriteAllText(Path.Combine(folder, "data", "invplain.dat"), "experience_I_500|");

            // No arguments; the input script waits one second and quits.
            string output = TestGame.RunProgram(folder, "", "wait 1\nquit\n");

            Assert.Contains("Catching inventory with backup", output);
            Assert.DoesNotContain("Exception:", output);
            // The encrypted save must have been rewritten with the plain file's entry.
            Assert.Contains("experience_I_500|", StringCipher.Decrypt(File.ReadAllText(Path.Combine(folder, "data", "inv.dat")), FileManager.pp0 + StringCipher.pp1));
        }

        [Fact]
        public void CustomMapWrittenByParserReadsBackTheSameObjects()
        {
            string path = Path.Combine(Path.GetTempPath(), "helpers-map-" + Guid.NewGuid().ToString("N") + ".crm");
            CustomMap map = new CustomMap(path);
            map.WorkshopTitle = "Test map";
            map.WorkshopDescription = "Two objects";

            CustomMapObject start = new CustomMapObject();
            start.type = CustomMapObjectType.START;
            // Values such as 1e-7, 359.999 and 0.333333343 only compare equal after the round trip
            // if the format keeps every float exactly.
            start.pos = new Vector3(1.5f, -2.25f, 1e-7f);
            start.rot = new Vector3(0f, 90f, 359.999f);
            start.scale = new Vector3(1f, 2f, 0.333333343f);
            start.cpIndex = 0;
            start.obstacleID = -1;

            CustomMapObject obstacle = new CustomMapObject();
            obstacle.type = CustomMapObjectType.OBSTACLE;
            obstacle.pos = new Vector3(-1234.5678f, 0.1f, 42f);
            obstacle.rot = new Vector3(45f, 0f, 12.3456f);
            obstacle.scale = new Vector3(3f, 3f, 3f);
            obstacle.cpIndex = 2;
            obstacle.obstacleID = 7;

            map.MapObjects.Add(start);
            map.MapObjects.Add(obstacle);

            try
            {
                // The file is written to the same path the map was built with.
                CustomMapParser.WriteToFile(map, path);
                CustomMap read = CustomMapParser.Parse(path);

                Assert.Equal("Test map", read.WorkshopTitle);
                Assert.Equal(map.MapObjects.Count, read.MapObjects.Count);
                for (int i = 0; i < map.MapObjects.Count; i++)
                {
                    CustomMapObject a = map.MapObjects[i];
                    CustomMapObject b = read.MapObjects[i];
                    Assert.Equal(a.type, b.type);
                    // Float arrays are compared exactly, with no tolerance.
                    Assert.Equal(new[] { a.pos.x, a.pos.y, a.pos.z }, new[] { b.pos.x, b.pos.y, b.pos.z });
                    Assert.Equal(new[] { a.rot.x, a.rot.y, a.rot.z }, new[] { b.rot.x, b.rot.y, b.rot.z });
                    Assert.Equal(new[] { a.scale.x, a.scale.y, a.scale.z }, new[] { b.scale.x, b.scale.y, b.scale.z });
                    Assert.Equal(a.cpIndex, b.cpIndex);
                    Assert.Equal(a.obstacleID, b.obstacleID);
                }
            }
            finally
            {
                // Deleting in finally removes the temporary file even when an assert fails.
                File.Delete(path);
            }
        }
    }
}
