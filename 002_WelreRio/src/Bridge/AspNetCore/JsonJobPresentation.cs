/*
 * Plain objects that Newtonsoft.Json serializes into JSON responses. PropertyResponseDto carries a
 * status plus either a JobDto built from a job or an exception's message. JobDto copies the job's
 * fields into text and nullable times and wraps its service, whose channels ServiceDto filters by
 * the requested field names.
 */
using System;
using WelreRio.Services.Configuration;
using WelreRio.Services;
using System.Linq;

namespace Bridge.AspNetCore
{
    class PropertyResponseDto
    {
        public string Status;
        public JobDto Job;
        public string Error;

        public PropertyResponseDto(Job job, string[] fields, string status)
        {
            Status = status;
            Job = new JobDto(job, fields);
        }

        public PropertyResponseDto(Exception ex, string status)
        {
            Status = status;
            Error = ex.Message;
        }
    }

    class JobDto
    {
        public string Id;
        public string Status;
        public DateTime? StartTime;
        public DateTime? EndTime;
        public string Error;
        public ServiceDto Service;

        public JobDto(Job job, string[] fields)
        {
            // Id and Status are written as text through string interpolation, whatever their
            // underlying types are.
            Id = $"{job.Id}";
            Status = $"{job.Status}";
            StartTime = job.StartTime;
            EndTime = job.EndTime;
            Error = job.Error;
            Service = new ServiceDto(job.Service, fields);
        }
    }

    class ServiceDto
    {
        public InputDto[] Inputs;
        public OutputDto[] Outputs;

        public ServiceDto(Service service, string[] fields)
        {
            // Duplicates in fields collapse in the set, and a null or empty set keeps every
            // channel. Kept channels stay in the service's order, so fields [b, b] over inputs a,
            // b gives just b. A missing Inputs or Outputs section leaves that array null, which
            // the caller's serializer settings omit.
            var fieldsSet = fields?.Distinct().ToHashSet();
            Inputs = service.Inputs?.Input
                            .Where(output => fieldsSet == null || fieldsSet.Count == 0 || fieldsSet.Contains(output.Name))
                            .Select(input => new InputDto(input))
                            .ToArray();
            Outputs = service.Outputs?.Output
                             .Where(output => fieldsSet == null || fieldsSet.Count == 0 || fieldsSet.Contains(output.Name))
                             .Select(output => new OutputDto(output))
                             .ToArray();
        }
    }

    class InputDto
    {
        public string Name;
        public string ChannelType;
        public string Value;
        public InputDto(Input input)
        {
            Name = input.Name;
            ChannelType = input.ChannelType;
            Value = input.Value;
        }
    }

    class OutputDto
    {
        public string Name;
        public string ChannelType;
        public string Value;

        public OutputDto(Output output)
        {
            Name = output.Name;
            ChannelType = output.ChannelType;
            Value = output.Value;
        }
    }
}
