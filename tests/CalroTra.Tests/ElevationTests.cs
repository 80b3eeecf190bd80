using CalroTra.Controllers;
using Microsoft.AspNetCore.Mvc;
using NetGlobe;
using Newtonsoft.Json;

namespace CalroTra.Tests
{
    // Issue 6: the GLOBE elevation tiles, the terrain profile ahead of the aircraft and its partial.
    [Collection("server")]
    public class ElevationTests
    {
        private const float Feet = ServerFixture.ElevationMetres * 3.28084f;
        private readonly ServerFixture server;

        public ElevationTests(ServerFixture server)
        {
            this.server = server;
        }

        [Fact]
        public void StartInitializesTheElevationDatabase()
        {
            var log = server.WaitFor("Listening on URL", TimeSpan.FromSeconds(30));
            Assert.Contains("Initializing elevation database...", log);
        }

        // The aircraft stands at 47.449N 122.309W heading 163 true: the 47-48N block ends about 28 NM ahead.
        [Fact]
        public async Task ElevationDataIsTheProfileInFeetAlongTheHeading()
        {
            float[] profile = new float[0];
            var until = DateTime.Now.AddSeconds(30);
            while (profile.Length == 0 && DateTime.Now < until)
            {
                profile = JsonConvert.DeserializeObject<float[]>(await server.Http.GetStringAsync("/Data/GetElevationData"));
                Thread.Sleep(250);
            }
            Assert.Equal(250, profile.Length);
            Assert.Equal(Feet, profile[0], 0.01f);
            Assert.Equal(Feet, profile[100], 0.01f);
            Assert.Equal(0, profile[249]);

            var shorter = JsonConvert.DeserializeObject<float[]>(await server.Http.GetStringAsync("/Data/GetElevationData?t_distance=10&t_resolution=0.5"));
            Assert.Equal(20, shorter.Length);
            Assert.All(shorter, height => Assert.Equal(Feet, height, 0.01f));
        }

        [Fact]
        public async Task ElevationPartialDrawsTheProfile()
        {
            var html = await server.Http.GetStringAsync("/PFD/GetElevationPartial");
            Assert.Contains("id=\"elevationChart\"", html);
            Assert.Contains("/Data/GetElevationData", html);
        }

        // In-process: the test process's simulator interface is never connected (InputTests stops its own).
        [Fact]
        public void ElevationDataIsEmptyWhenNotConnected()
        {
            var result = (JsonResult)new DataController().GetElevationData();
            Assert.Empty((float[])result.Value);
        }

        // In-process, pure reading of tiles in a folder of the test's own: the row and column of each band, the
        // sea's -500 read as 0, a missing tile read as 0, and the south-east corner kept inside its tile.
        [Theory]
        [InlineData(60.5f, -169.5f, 1000)]
        [InlineData(-10.5f, 10.5f, 0)]
        [InlineData(10.5f, 10.5f, 0)]
        [InlineData(-90f, 180f, 7)]
        public void GetElevationReadsTheTileOfThePoint(float lat, float lon, double metres)
        {
            var folder = Path.Combine(Path.GetTempPath(), "calrotra-globe-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            try
            {
                ServerFixture.WriteTile(Path.Combine(folder, "a10g"), 4800, 90, -180, 60, 61, -170, -169, 1000);
                ServerFixture.WriteTile(Path.Combine(folder, "k10g"), 6000, 0, 0, -11, -10, 10, 11, -500);
                ServerFixture.WriteTile(Path.Combine(folder, "p10g"), 4800, -50, 90, -90, -89.99, 179.99, 180, 7);
                NetGlobeRepository.init(folder);
                Assert.Equal(metres, NetGlobeRepository.get_elevation(lat, lon));
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }

        // In-process, pure: nautical miles on a sphere, and a longitude past 180 wraps to the west.
        [Fact]
        public void FindPointAtDistanceFromStepsNauticalMiles()
        {
            var south = NetGlobeRepository.FindPointAtDistanceFrom(new NetGlobeRepository.GeoLocation { Latitude = 47, Longitude = -122 }, Math.PI, 60);
            Assert.Equal(46.0, south.Latitude, 0.01);
            Assert.Equal(-122.0, south.Longitude, 0.01);
            var east = NetGlobeRepository.FindPointAtDistanceFrom(new NetGlobeRepository.GeoLocation { Latitude = 0, Longitude = 179.9 }, NetGlobeRepository.DegreesToRadians(90), 60);
            Assert.Equal(-179.1, east.Longitude, 0.01);
        }
    }
}
