/*
 * Entity Framework Core context over a local SQLite database holding aircraft, airports,
 * navigation and flight-plan tables. On first configuration it searches upward from the
 * executable's folder for a master database file, then copies it once to a working file beside it.
 * It caches that working path in a static property shared by every context instance.
 * OnModelCreating gives each entity a unique index on its key and database-generated keys, plus
 * zero defaults for the airport runway and facility columns.
 */
using System;
using Microsoft.EntityFrameworkCore;

namespace CalroTra.Models
{
    public class aviatorContext : DbContext
    {
        /// <summary>
        /// Used when the context is created directly; OnConfiguring then supplies the SQLite
        /// connection from the resolved path.
        /// </summary>
        public aviatorContext()
        {
        }

        /// <summary>
        /// Used when options are passed in; if they already configure a provider, OnConfiguring
        /// leaves them unchanged.
        /// </summary>
        public aviatorContext(DbContextOptions<aviatorContext> options)
            : base(options)
        {
        }

        public virtual DbSet<Aircraft> Aircraft { get; set; }
        public virtual DbSet<Airports> Airports { get; set; }
        public virtual DbSet<CustomButtons> CustomButtons { get; set; }
        public virtual DbSet<CustomTabs> CustomTabs { get; set; }
        public virtual DbSet<Dataref> Dataref { get; set; }
        public virtual DbSet<Datasettings> Datasettings { get; set; }
        public virtual DbSet<EarthFix> EarthFix { get; set; }
        public virtual DbSet<EarthNav> EarthNav { get; set; }
        public virtual DbSet<Fpl> Fpl { get; set; }
        public virtual DbSet<Positions> Positions { get; set; }
        public virtual DbSet<Runways> Runways { get; set; }

        protected override void OnModelCreating(ModelBuilder modelBuilder)
        {
            // Each block below follows one pattern: a unique index on the key column, and a key
            // value produced by the database on insert, so new entities can be added with the key
            // left at 0.
            modelBuilder.Entity<Aircraft>(entity =>
            {
                entity.HasIndex(e => e.Id)
                    .IsUnique();

                entity.Property(e => e.Id).ValueGeneratedOnAdd();
            });

            modelBuilder.Entity<Airports>(entity =>
            {
                entity.HasIndex(e => e.Id)
                    .IsUnique();

                entity.Property(e => e.Id).ValueGeneratedOnAdd();

                // These defaults let the database store 0 whenever an inserted airport leaves one
                // of these nullable columns null. The Airports display properties then read that 0
                // as NO, an empty surface name or a zero length.
                entity.Property(e => e.HasAvgas).HasDefaultValueSql("0");

                entity.Property(e => e.HasIls).HasDefaultValueSql("0");

                entity.Property(e => e.HasJetA).HasDefaultValueSql("0");

                entity.Property(e => e.HasLighting).HasDefaultValueSql("0");

                entity.Property(e => e.MainRwyHeading).HasDefaultValueSql("0");

                entity.Property(e => e.MainRwyLength).HasDefaultValueSql("0");

                entity.Property(e => e.MainRwySurface).HasDefaultValueSql("0");
            });

            modelBuilder.Entity<CustomButtons>(entity =>
            {
                entity.HasIndex(e => e.ButId)
                    .IsUnique();

                entity.Property(e => e.ButId).ValueGeneratedOnAdd();
            });

            modelBuilder.Entity<CustomTabs>(entity =>
            {
                entity.HasIndex(e => e.TabId)
                    .IsUnique();

                entity.Property(e => e.TabId).ValueGeneratedOnAdd();
            });

            modelBuilder.Entity<Dataref>(entity =>
            {
                entity.HasIndex(e => e.Id)
                    .IsUnique();

                entity.Property(e => e.Id).ValueGeneratedOnAdd();
            });

            modelBuilder.Entity<Datasettings>(entity =>
            {
                entity.HasIndex(e => e.Id)
                    .IsUnique();

                entity.Property(e => e.Id).ValueGeneratedOnAdd();
            });

            modelBuilder.Entity<EarthFix>(entity =>
            {
                entity.HasIndex(e => e.Id)
                    .IsUnique();

                entity.Property(e => e.Id).ValueGeneratedOnAdd();
            });

            modelBuilder.Entity<EarthNav>(entity =>
            {
                entity.HasIndex(e => e.Id)
                    .IsUnique();

                entity.Property(e => e.Id).ValueGeneratedOnAdd();
            });

            modelBuilder.Entity<Fpl>(entity =>
            {
                entity.HasIndex(e => e.Id)
                    .IsUnique();

                entity.Property(e => e.Id).ValueGeneratedOnAdd();
            });

            modelBuilder.Entity<Positions>(entity =>
            {
                entity.HasIndex(e => e.Id)
                    .IsUnique();

                entity.Property(e => e.Id).ValueGeneratedOnAdd();
            });

            modelBuilder.Entity<Runways>(entity =>
            {
                entity.HasIndex(e => e.Id)
                    .IsUnique();

                entity.Property(e => e.Id).ValueGeneratedOnAdd();
            });
        }

        /// <summary>
        /// Static, so it is resolved once per process and shared by every context; while it is
        /// empty, the next configuration searches again.
        /// </summary>
        public static String database_path { get; set; }

        public static void GetDatabasePath()
        {
            if (String.IsNullOrEmpty(database_path))
            {
                // The search starts at the folder of the running executable; combining with an
                // empty segment leaves that path as it is.
                string assemblyFilePath = System.IO.Path.GetDirectoryName(System.Diagnostics.Process.GetCurrentProcess().MainModule.FileName);
                string parentFolderPath = System.IO.Path.Combine(assemblyFilePath, @"");
                string expectedDBPath = System.IO.Path.Combine(parentFolderPath, @"Data", @"jalralor_master.db");
                SkScLogger.Log("Finding database from: " + parentFolderPath, "INFO");
                // Walks up parent folders until Data/jalralor_master.db turns up. At the
                // filesystem root GetParent returns null, so if the file never turns up, .FullName
                // throws.
                while (!String.IsNullOrEmpty(expectedDBPath) && !System.IO.File.Exists(expectedDBPath))
                {
                    parentFolderPath = System.IO.Directory.GetParent(parentFolderPath).FullName;
                    expectedDBPath = System.IO.Path.Combine(parentFolderPath, @"Data", @"jalralor_master.db");
                }
                string dstpath = System.IO.Path.Combine(parentFolderPath, @"Data", @"jalralor.db");

                // The master file is copied only when no working copy exists yet, so changes
                // already made in jalralor.db are kept and later master updates are not picked up.
                if (!System.IO.File.Exists(dstpath))
                {
                    System.IO.File.Copy(expectedDBPath, dstpath);
                }

                // Set only after the copy succeeds. If the search or copy throws, the exception
                // reaches OnConfiguring, which logs it and ends the process.
                database_path = dstpath;
                SkScLogger.Log("Database found at: " + database_path, "INFO");
            }
        }

        protected override void OnConfiguring(DbContextOptionsBuilder optionsBuilder)
        {
            try
            {
                // A context built with options that already name a provider skips this block, so
                // the path search and SQLite setup run only for contexts created without one.
                if (!optionsBuilder.IsConfigured)
                {
                    if (String.IsNullOrEmpty(database_path))
                    {
                        GetDatabasePath();
                    }

                    // Quoting the path keeps a folder name with spaces as one Data Source value.
                    optionsBuilder.UseSqlite(@"Data Source='" + database_path + "'");                    
                }
            }
            catch (Exception ex)
            {
                // Any failure here is treated as fatal: the exception is logged and the whole
                // process exits with code -100 rather than running without a database.
                SkScLogger.LogException(ex, "aviatorContext OnConfiguring", "ERROR");
                Environment.Exit(-100);
            }
            
        }
    }
}
