// Stand-in for the server's plans: the cameras placed on each plan and the plan's image, read from the
// <Plan> elements of the local configuration file and the image files next to it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Gardalor.Config;

namespace Server
{
    internal static class PlanContentReader
    {
        public static void Read(XElement plansElement, List<SecPlan> plans, string directory)
        {
            foreach (XElement element in plansElement?.Elements("Plan") ?? Enumerable.Empty<XElement>())
            {
                SecPlan plan = plans.First(p => p.Id == (Guid)element.Attribute("id"));
                plan.Cameras.AddRange(element.Elements("Camera").Select(c => new PlansCamera
                {
                    channel_id = (Guid)c.Attribute("channel"),
                    x = (double)c.Attribute("x"),
                    y = (double)c.Attribute("y"),
                    angle = (double?)c.Attribute("angle") ?? 0
                }));

                var image = (string)element.Attribute("image");
                if (image != null)
                {
                    plan.Image = File.ReadAllBytes(Path.Combine(directory, image));
                }
            }
        }
    }
}
