/*
 * Pairs a Guid identifier with a name; it is a plain data holder.
 */
using System;

namespace ZentaTia.Models
{
    public class EditNameModel
    {
        public Guid Id { get; set; }
        public string Name { get; set; }
    }
}
