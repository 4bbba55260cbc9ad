/*
 * Error response fields filled by DataMapper: status, title, detail, upload time, id and a
 * flattened list of error messages.
 */
namespace WelreRio.VS.Models
{
    using System;
    using System.Collections.Generic;

    public class ErrorResponseDto
    {
        public string Title { get; set; }
        public int Status { get; set; }
        public string Detail { get; set; }
        public DateTime DateUploaded { get; set; }
        public string Id { get; set; }
        public List<string> Errors { get; set; }
    }
}
