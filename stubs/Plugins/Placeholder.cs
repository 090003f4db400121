// Stand-ins for outside packages; each folder says what it stands in for.
