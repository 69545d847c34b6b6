-- Tables written by the ODBC output (CylaTec.TSOutputs.ODBCOutput). Safe to load more than once.
CREATE TABLE IF NOT EXISTS Series (
    ID SERIAL PRIMARY KEY,
    Processing VARCHAR(255),
    Source VARCHAR(255),
    Identifier TEXT,
    Description VARCHAR(255)
);
CREATE TABLE IF NOT EXISTS Models (
    SeriesID INTEGER,
    DecompositionType SMALLINT,
    XmlModel TEXT
);
CREATE TABLE IF NOT EXISTS Observations (
    SeriesID INTEGER,
    ObsPeriod DATE,
    ObsValue DOUBLE PRECISION,
    ObsType SMALLINT
);
