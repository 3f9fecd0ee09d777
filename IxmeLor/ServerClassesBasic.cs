/*
 * Adds a teacher list to ClientKore and defines the session record that ClientKore exports and
 * restores.
 */
using System.Collections.Generic;

namespace IxmeLor
{
    public partial class ClientKore
    {
        public List<Teacher> TeacherCache;
    }

    public class SessionDetails
    {
        public bool IsAuthed { get; set; } = false;
        public Teacher Teacher { get; set; }
    }

}
