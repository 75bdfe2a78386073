using System;
using System.Collections.Generic;
using MinibookCreator.Model;

namespace MinibookCreator
{
    public static class Program
    {
        public static UserSettings settings;
        public static List<MiniBookTemplate> lstTemplates = new List<MiniBookTemplate>();
    }
}
