/*
 * Runs the command-line tool: it parses arguments, then rips and encodes every disc image in turn,
 * smallest file first. An image is skipped if the database in the target directory already holds
 * it, and is recorded there only after all its titles are ripped and encoded. Every title lookup,
 * rip and encode goes through doTask, so a first Ctrl+C lets the current step finish and exits
 * before the next one starts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CommandLine;
using FilmConverter.Ripping;

namespace FilmConverter
{
  public class Program
  {
    static void Main(string[] args)
    {
      try
      {
        // WithParsed runs the program only when parsing succeeds; any exception it throws is
        // printed in full and the process exits with -1.
        CommandLine.Parser.Default.ParseArguments<CLIParameters>(args).WithParsed(parameters =>
        {
          var prog = new Program(parameters);
          prog.Run();
        });
      }
      catch (Exception ex)
      {
        Console.WriteLine("An error occured: {0}", ex.Message);
        Console.WriteLine();
        Console.WriteLine(ex);
        Environment.Exit(-1);
      }
    }

    bool cancelled = false;
    IParameterSource parameters;
    IImageSource imageSource;
    IRipper ripper;
    IEncoder encoder;
    Database db;

    public Program(IParameterSource parameters)
    {
      this.parameters = parameters;

      imageSource = new FilesystemImageSource(parameters.ImagePaths, path => new SimpleDiscImage(path));
      ripper = new MakeMkvRipper(parameters);
      encoder = new HandbrakeEncoder(parameters.TargetDirectory, parameters.OutputFormat, parameters.OutputEncoder, parameters.OutputQuality, parameters.MinimumLength);
      db = new Database(System.IO.Path.Combine(parameters.TargetDirectory, "filmdb"));
    }

    public void Run()
    {
      Console.CancelKeyPress += onCancel;

      Console.WriteLine("Processing {0} images", parameters.ImagePaths.Count());
      Console.WriteLine("Database location is '{0}'", db.Path);
      foreach (var iso in imageSource.Images.OrderBy(i => i.Size))
        process(iso);
    }

    void process(IDiscImage iso)
    {
      if (db.Contains(iso))
      {
        Console.WriteLine("Skipping '{0}' because according to the database it has already been completed.", iso);
        return;
      }

      Console.WriteLine(string.Format("Ripping '{0}'", iso));

      IEnumerable<ITitle> titles = null;
      // Assigned inside the lambda so that doTask can check for cancellation before the lookup
      // starts.
      doTask(() => titles = getTitles(iso));

      foreach (var title in titles)
      {
        IRawVideo raw = null;
        doTask(() => raw = title.Rip());
        doTask(() => encoder.Encode(raw));
      }

      // Recording comes after the loop, so an image that is interrupted midway is processed again
      // on the next run.
      db.Record(iso);
      ripper.Cleanup(iso);
      Console.WriteLine("Finished {0}", iso);
    }

    IEnumerable<ITitle> getTitles(IDiscImage iso)
    {
      Console.WriteLine("Discovering titles...");

      var titles = ripper.GetTitles(iso);
      Console.WriteLine("{0} titles found", titles.Count());
      return titles;
    }

    void doTask(Action action)
    {
      if (cancelled)
      {
        Console.WriteLine("Task complete. Exiting early because the user cancelled.");
        Environment.Exit(0);
      }

      action.Invoke();
    }

    void onCancel(object sender, ConsoleCancelEventArgs e)
    {
      // A second Ctrl+C leaves Cancel false, so the process terminates at once; the first press
      // sets it true to keep running.
      if (cancelled)
      {
        Console.WriteLine("Exiting");
        e.Cancel = false;
        return;
      }

      e.Cancel = true;
      cancelled = true;
      Console.WriteLine("Will exit after the current task ends. To exit immediately, press Ctrl + C again.");
    }
  }
}
