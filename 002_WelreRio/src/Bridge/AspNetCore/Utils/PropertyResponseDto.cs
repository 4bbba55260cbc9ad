/*
 * Plain objects shaped for JSON output of a job response. PropertyResponseDto holds the status
 * plus either a JobDto or an error message, JobDto copies the job's data as strings and nullable
 * times, and ServiceDto narrows the service's inputs and outputs to the requested fields before
 * copying each into InputDto or OutputDto.
 */
using System.Linq;
using WelreRio.Services;
using WelreRio.Services.Configuration;
using System;

namespace WelreRio.Bridge.AspNetCore.Utils
{
    class PropertyResponseDto
    {
        public string Status;
        public JobDto Job;
        public string Error;

        /// <summary>
        /// Success form: Error stays null, so a serializer ignoring nulls omits it.
        /// </summary>
        public PropertyResponseDto(
            Job job,
            string[] fields,
            string status)
        {
            Status = status;
            Job = new JobDto(job, fields);
        }

        public PropertyResponseDto(Exception ex,
            string status)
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

        public JobDto(
            Job job,
            System.String[] fields)
        {
            // Interpolation turns a null Id into an empty string. job.Service must be non-null,
            // because ServiceDto reads its members directly.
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
            // A null or empty fields array keeps every channel; otherwise only names in the set
            // pass. Duplicates collapse, so fields ["x", "x"] keep each channel named x once, in
            // the service's order. A null Inputs or Outputs container leaves that array null.
            var fieldsSet = fields?.Distinct().ToHashSet();

            Inputs = service.Inputs?.Input.Where(output => fieldsSet == null 
                                                          || fieldsSet.Count == 0
                                                          || fieldsSet.Contains(output.Name))
                .Select(input => new InputDto(input))
                .ToArray();

            Outputs = service.Outputs?.Output.Where(output => fieldsSet == null
                                                              || fieldsSet.Count == 0
                                                              || fieldsSet.Contains(output.Name))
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
