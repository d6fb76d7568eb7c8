using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The shipped data assets under Resources, read as the program reads them.
    /// </summary>
    public class DataTests
    {
        /// <summary>
        /// The obstacle catalogue loads through ObstaclesContainer; every ObstacleID constant is a
        /// basic obstacle in it whose prefab carries its Obstacle component.
        /// </summary>
        [Fact]
        public void CatalogueHoldsTheObstacleIDs()
        {
            int[] ids =
            {
                ObstacleID.Obstacle_SAWING_WRECKING_BALL,
                ObstacleID.Obstacle_STATIC_SPIKES,
                ObstacleID.LASER_GRID,
                ObstacleID.Obstacle_SPINNER_3ROD,
                ObstacleID.Obstacle_BOMB_WAVE_SPIKES,
                ObstacleID.Obstalce_REACTING_CRUSHER,
                ObstacleID.Obstacle_SAW,
                ObstacleID.IDObstacle_SWINGING_AXE,
                ObstacleID.Obstacle_BUCKET_BOWLING,
                ObstacleID.Trigger_HOMING_MISSILE,
                ObstacleID.IDObstacle_BLACK_HOLD,
            };

            Assert.True(ObstaclesContainer.Inst.ObstaclesTotalAmount > ids.Length);
            foreach (int id in ids)
            {
                ObstacleContainer container = ObstaclesContainer.Inst.GetObstacleByID(id);
                Assert.NotNull(container);
                Assert.NotNull(container.prefab.GetComponent<Obstacle>());
                Assert.Equal(id, ObstacleCategories.Inst.GetBaseEvolvableObstacle(id).basicObstacle);
            }
        }

        /// <summary>
        /// The editor's export writes each category with the icon the catalogue gave it.
        /// </summary>
        [Fact]
        public void ExportKeepsEachCategorysIcon()
        {
            string path = Path.Combine(Path.GetTempPath(), "export-" + Guid.NewGuid().ToString("N") + ".xml");
            GameObject parserObject = new GameObject("ObstaclesXMLParser");
            ObstaclesXMLParser parser = parserObject.AddComponent<ObstaclesXMLParser>();
            // The path field and the export button of the editor's inspector.
            typeof(ObstaclesXMLParser).GetField("xmlFilePath", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(parser, path);
            typeof(ObstaclesXMLParser).GetField("exportXml", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(parser, true);
            try
            {
                StandInHost.RunFrame(0.02f);

                string[] shipped = XDocument.Parse(((TextAsset)Resources.Load("XMLObstacles")).text).Root.Elements("Category").Select(c => (string)c.Attribute("sprite")).ToArray();
                string[] exported = XDocument.Load(path).Root.Elements("Category").Select(c => (string)c.Attribute("sprite")).ToArray();
                Assert.Equal(shipped, exported);
            }
            finally
            {
                UnityEngine.Object.Destroy(parserObject);
                File.Delete(path);
            }
        }
    }
}
