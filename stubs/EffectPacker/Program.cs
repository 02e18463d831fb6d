// Stand-in for MonoGame's effect compiler, which needs Windows' shader compiler and cannot run
// here. It packs one effect written in GLSL (a "#vertex" and a "#pixel" section, see
// ModelTest/Content/*.glfx) into an MGFX effect (version 10, OpenGL) inside an .xnb asset
// that ContentManager.Load<Effect> reads. Every non-sampler uniform becomes an effect parameter
// in one constant buffer "Globals" (a mat4 takes four vec4 registers, anything else one); every
// sampler2D becomes a texture parameter; attributes are named by usage and index (position0,
// color0, texcoord0, normal0). The effect has the technique "Technique1" with one pass.
// Usage: EffectPacker <output folder> <file.glfx>...
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

static class Program
{
    class Param { public string Name, Type; public int Register; }

    static readonly Regex Uniform = new Regex(@"^\s*uniform\s+(\w+)\s+(\w+)\s*;\s*$", RegexOptions.Multiline);
    static readonly Regex Attribute = new Regex(@"^\s*attribute\s+\w+\s+([a-z]+)(\d+)\s*;", RegexOptions.Multiline);
    static readonly string[] Usages = { "position", "color", "texcoord", "normal" };

    static int Main(string[] args)
    {
        Directory.CreateDirectory(args[0]);
        foreach (string file in args.Skip(1))
        {
            byte[] mgfx = Pack(File.ReadAllText(file));
            File.WriteAllBytes(Path.Combine(args[0], Path.GetFileNameWithoutExtension(file) + ".xnb"), Wrap(mgfx));
        }
        return 0;
    }

    static byte[] Pack(string source)
    {
        int v = source.IndexOf("#vertex"), p = source.IndexOf("#pixel");
        string[] stages = { source.Substring(v + 7, p - v - 7), source.Substring(p + 6) };

        var parameters = new List<Param>();
        int registers = 0;
        foreach (string stage in stages)
            foreach (Match m in Uniform.Matches(stage))
                if (!parameters.Any(x => x.Name == m.Groups[2].Value))
                {
                    var param = new Param { Type = m.Groups[1].Value, Name = m.Groups[2].Value, Register = -1 };
                    if (param.Type != "sampler2D")
                    {
                        param.Register = registers;
                        registers += param.Type == "mat4" ? 4 : 1;
                    }
                    parameters.Add(param);
                }

        var ms = new MemoryStream();
        var w = new BinaryWriter(ms);
        w.Write(Encoding.ASCII.GetBytes("MGFX"));
        w.Write((byte)10);
        w.Write((byte)0);
        w.Write(Fnv(source));

        var buffered = parameters.Where(x => x.Register >= 0).ToList();
        w.Write(buffered.Count > 0 ? 1 : 0);
        if (buffered.Count > 0)
        {
            w.Write("Globals");
            w.Write((short)(registers * 16));
            w.Write(buffered.Count);
            foreach (Param param in buffered)
            {
                w.Write(parameters.IndexOf(param));
                w.Write((ushort)(param.Register * 16));
            }
        }

        w.Write(2);
        for (int s = 0; s < 2; s++)
        {
            string glsl = Rewrite(stages[s], parameters, registers);
            w.Write(s == 0);
            byte[] text = Encoding.UTF8.GetBytes(glsl);
            w.Write(text.Length);
            w.Write(text);

            var samplers = Uniform.Matches(stages[s]).Where(m => m.Groups[1].Value == "sampler2D").ToList();
            w.Write((byte)samplers.Count);
            for (int i = 0; i < samplers.Count; i++)
            {
                w.Write((byte)0);
                w.Write((byte)i);
                w.Write((byte)i);
                w.Write(false);
                w.Write(samplers[i].Groups[2].Value);
                w.Write((byte)parameters.FindIndex(x => x.Name == samplers[i].Groups[2].Value));
            }

            if (buffered.Count > 0) { w.Write((byte)1); w.Write((byte)0); }
            else w.Write((byte)0);

            var attributes = s == 0 ? Attribute.Matches(stages[s]).ToList() : new List<Match>();
            w.Write((byte)attributes.Count);
            foreach (Match a in attributes)
            {
                w.Write(a.Groups[1].Value + a.Groups[2].Value);
                w.Write((byte)Array.IndexOf(Usages, a.Groups[1].Value));
                w.Write(byte.Parse(a.Groups[2].Value));
                w.Write((short)0);
            }
        }

        w.Write(parameters.Count);
        foreach (Param param in parameters)
        {
            int rows = 1, columns = 1;
            byte cls = 0;
            if (param.Type == "mat4") { cls = 2; rows = 4; columns = 4; }
            else if (param.Type.StartsWith("vec")) { cls = 1; columns = param.Type[3] - '0'; }
            bool texture = param.Type == "sampler2D";
            w.Write(texture ? (byte)3 : cls);
            w.Write(texture ? (byte)7 : (byte)3);
            w.Write(param.Name);
            // The semantic is always written empty here, whereas MonoGame's effect compiler writes
            // the semantic that the effect source gives each parameter.
            w.Write("");
            w.Write(0);
            w.Write(texture ? (byte)0 : (byte)rows);
            w.Write(texture ? (byte)0 : (byte)columns);
            w.Write(0);
            w.Write(0);
            // Every parameter's initial value is written as zeros here, whereas MonoGame's effect
            // compiler writes the initial value set in the effect source.
            if (!texture)
                for (int i = 0; i < rows * columns; i++)
                    w.Write(0f);
        }

        w.Write(1);
        w.Write("Technique1");
        w.Write(0);
        w.Write(1);
        w.Write("Pass1");
        w.Write(0);
        w.Write(0);
        w.Write(1);
        // The pass carries no blend, depth-stencil or rasterizer state here, whereas MonoGame's
        // effect compiler writes the states that a pass in the effect source sets.
        w.Write(false);
        w.Write(false);
        w.Write(false);

        w.Write(Encoding.ASCII.GetBytes("MGFX"));
        return ms.ToArray();
    }

    /// <summary>
    /// Replaces each buffered uniform by a define into "uniform vec4 Globals[n]".
    /// </summary>
    static string Rewrite(string stage, List<Param> parameters, int registers)
    {
        var defines = new StringBuilder();
        if (registers > 0)
            defines.AppendLine("uniform vec4 Globals[" + registers + "];");
        foreach (Param param in parameters.Where(x => x.Register >= 0))
        {
            string r = "Globals[" + param.Register + "]";
            string value = param.Type == "mat4"
                ? "mat4(" + string.Join(",", Enumerable.Range(param.Register, 4).Select(i => "Globals[" + i + "]")) + ")"
                : param.Type == "float" ? r + ".x" : param.Type == "vec2" ? r + ".xy" : param.Type == "vec3" ? r + ".xyz" : r;
            defines.AppendLine("#define " + param.Name + " " + value);
        }
        string body = Uniform.Replace(stage, m => m.Groups[1].Value == "sampler2D" ? m.Value : "");
        int version = body.IndexOf("#version");
        int afterVersion = version < 0 ? 0 : body.IndexOf('\n', version) + 1;
        return body.Substring(0, afterVersion) + defines + body.Substring(afterVersion);
    }

    static int Fnv(string s)
    {
        unchecked
        {
            int h = (int)2166136261;
            foreach (char c in s) h = (h ^ c) * 16777619;
            return h;
        }
    }

    /// <summary>
    /// The .xnb asset around the effect: header, one type reader, the effect's length and bytes.
    /// </summary>
    static byte[] Wrap(byte[] mgfx)
    {
        var body = new MemoryStream();
        var w = new BinaryWriter(body);
        w.Write((byte)1);
        w.Write("Microsoft.Xna.Framework.Content.EffectReader");
        w.Write(0);
        w.Write((byte)0);
        w.Write((byte)1);
        w.Write(mgfx.Length);
        w.Write(mgfx);

        var file = new MemoryStream();
        var f = new BinaryWriter(file);
        f.Write(Encoding.ASCII.GetBytes("XNBd"));
        f.Write((byte)5);
        f.Write((byte)0);
        f.Write(10 + (int)body.Length);
        f.Write(body.ToArray());
        return file.ToArray();
    }
}
