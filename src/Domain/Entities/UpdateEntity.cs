/*
 * Holds a response shape with an optional data record and message and error text. The data record
 * carries a name, version, URL, date and an optional size in bytes.
 */
using System;

namespace Domain.Entities
{
    public class UpdateResponseModel
    {
        public UpdateDataModel? Data { get; set; }
        public string? Message { get; set; }
        public string? Errors { get; set; }
    }

    public class UpdateDataModel
    {
        public int Id { get; set; }
        public string Nome { get; set; }
        public string Versao { get; set; }
        public string Url { get; set; }
        public DateTime DataVersao { get; set; }
        public long? TamanhoBytes { get; set; }
    }
}
