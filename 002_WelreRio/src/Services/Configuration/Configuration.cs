using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace WelreRio.Services.Configuration
{
    /// <summary>
    /// A service input or output: a named channel whose value is handed to or read from the package.
    /// </summary>
    public class Channel
    {
        public string Name { get; set; }
        public string ChannelType { get; set; }
        public string Value { get; set; }

        internal static T FromXml<T>(XElement element) where T : Channel, new()
        {
            return new T
            {
                Name = (string)element.Attribute("Name"),
                ChannelType = (string)element.Attribute("ChannelType"),
                // The element text is the channel's default value.
                Value = element.Value.Length > 0 ? element.Value : null
            };
        }

        internal XElement ToXml(string elementName)
        {
            return new XElement(elementName,
                new XAttribute("Name", Name ?? ""),
                ChannelType == null ? null : new XAttribute("ChannelType", ChannelType),
                Value);
        }
    }

    public class Input : Channel
    {
    }

    public class Output : Channel
    {
    }

    public class Inputs
    {
        public List<Input> Input { get; set; } = new List<Input>();
    }

    public class Outputs
    {
        public List<Output> Output { get; set; } = new List<Output>();
    }

    /// <summary>
    /// The package a service runs: a file path (ConnectionType File) handed to the package runner.
    /// </summary>
    public class Package
    {
        public string Path { get; set; }
        public string ConnectionType { get; set; }
        public string Password { get; set; }
    }

    /// <summary>
    /// A service of the configuration: the package it runs, the inputs it takes and the outputs it gives back.
    /// </summary>
    public class Service
    {
        public string Name { get; set; }
        public int? Timeout { get; set; }
        public Package Package { get; set; }
        public Inputs Inputs { get; set; }
        public Outputs Outputs { get; set; }

        public static Service FromXml(XElement element)
        {
            var package = element.Element("Package");
            return new Service
            {
                Name = (string)element.Attribute("Name"),
                Timeout = (int?)element.Attribute("Timeout"),
                Package = package == null ? null : new Package
                {
                    Path = (string)package.Attribute("Path"),
                    ConnectionType = (string)package.Attribute("ConnectionType"),
                    Password = (string)package.Attribute("Password")
                },
                Inputs = element.Element("Inputs")?.Let(e => new Inputs { Input = e.Elements("Input").Select(Channel.FromXml<Input>).ToList() }),
                Outputs = element.Element("Outputs")?.Let(e => new Outputs { Output = e.Elements("Output").Select(Channel.FromXml<Output>).ToList() })
            };
        }

        /// <summary>
        /// A copy for one job, so a job's values never reach the configured service.
        /// </summary>
        public Service Clone()
        {
            return new Service
            {
                Name = Name,
                Timeout = Timeout,
                Package = Package,
                Inputs = Inputs?.Let(i => new Inputs { Input = i.Input.Select(c => new Input { Name = c.Name, ChannelType = c.ChannelType, Value = c.Value }).ToList() }),
                Outputs = Outputs?.Let(o => new Outputs { Output = o.Output.Select(c => new Output { Name = c.Name, ChannelType = c.ChannelType, Value = c.Value }).ToList() })
            };
        }

        public XElement ToXml()
        {
            return new XElement("Service",
                new XAttribute("Name", Name ?? ""),
                Inputs?.Let(i => new XElement("Inputs", i.Input.Select(c => c.ToXml("Input")))),
                Outputs?.Let(o => new XElement("Outputs", o.Output.Select(c => c.ToXml("Output")))));
        }
    }

    /// <summary>
    /// A runner unit of a profile: how many runners it keeps and the command that runs a package.
    /// </summary>
    public class Unit
    {
        public string Name { get; set; }
        public int MinNumberOfRunners { get; set; } = 1;
        public string ProcessStartInfo { get; set; }
    }

    public class Profile
    {
        public string Name { get; set; }
        public int? Timeout { get; set; }
        public List<Unit> Units { get; set; } = new List<Unit>();
    }

    /// <summary>
    /// The part of the bridge configuration file that the job engine reads: services and profiles.
    /// </summary>
    public class ServiceConfiguration
    {
        public List<Service> Services { get; set; } = new List<Service>();
        public List<Profile> Profiles { get; set; } = new List<Profile>();

        public static ServiceConfiguration Load(string path)
        {
            var root = XDocument.Load(path).Root;
            return new ServiceConfiguration
            {
                Services = root.Element("Services")?.Elements("Service").Select(Service.FromXml).ToList() ?? new List<Service>(),
                Profiles = root.Element("Profiles")?.Elements("Profile").Select(p => new Profile
                {
                    Name = (string)p.Attribute("Name"),
                    Timeout = (int?)p.Attribute("Timeout"),
                    Units = p.Elements("Unit").Select(u => new Unit
                    {
                        Name = (string)u.Attribute("Name"),
                        MinNumberOfRunners = (int?)u.Attribute("MinNumberOfRunners") ?? 1,
                        ProcessStartInfo = (string)u.Attribute("ProcessStartInfo")
                    }).ToList()
                }).ToList() ?? new List<Profile>()
            };
        }
    }
}
